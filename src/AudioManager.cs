/*
 * Plays sound effects from a pool of AudioSource children and crossfades a looping music theme on
 * the camera. One-shots and uid-keyed loops both take sources from freeSources. The pool grows on
 * demand and gets sources back after a one-shot's clip length or when Stop is called for a loop.
 * Music is handled separately: ChangeTheme stores the theme uid and volume in Storage, and Start
 * replays the stored theme once Storage is ready. Each theme change adds a new AudioSource to the
 * camera, fades it in while the previous one fades out, then destroys the old one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

[DoNotRequirePrefab]
public class AudioManager : Singleton<AudioManager> {
	/// <summary>
	/// The music source now at full mix, or null before the first theme change. It is replaced only
	/// when a fade finishes.
	/// </summary>
	AudioSource currentSource;

	/// <summary>
	/// Idle pooled sources. DoPlay and PlayLooped create a new one when this is empty, so the pool
	/// never refuses a sound.
	/// </summary>
	Queue<AudioSource> freeSources = new Queue<AudioSource>();
	/// <summary>
	/// Looping sources currently in use, keyed by the caller's uid. A source sits either here or in
	/// freeSources, never in both.
	/// </summary>
	Dictionary<string, AudioSource> buzySources = new Dictionary<string, AudioSource>();


	/// <summary>
	/// Creates a child object at this manager's origin holding a non-autoplaying source, and queues
	/// it as free. Linear rolloff to 50 units means the sound is silent beyond that distance.
	/// </summary>
	void AddFreeSource() {
		GameObject sourceObject = new GameObject();
		sourceObject.transform.SetParent(transform, false);
		sourceObject.transform.localPosition = Vector3.zero;

		AudioSource source = sourceObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.volume = 1f;
        source.rolloffMode = AudioRolloffMode.Linear;
        source.maxDistance = 50;
		freeSources.Enqueue(source);
	}

	/// <summary>
	/// Pre-fills the pool with four sources, then waits for Storage before reading the saved theme.
	/// If no theme was saved, no music starts.
	/// </summary>
	IEnumerator Start() {
		for (int i = 0; i < 4; ++i) {
			AddFreeSource();
		}

		while (!Storage.Ready) {
			yield return new WaitForEndOfFrame();
		}

		var currentThemeUid = Storage.GetString("sys.MusicTheme", string.Empty);
		if (string.IsNullOrEmpty(currentThemeUid)) {
			yield break;
		}
		// If a theme uid was saved but no volume was, the default here makes the theme resume at
		// volume 0.
		var currentVolume = Storage.GetFloat("sys.MusicThemeVolume", 0f);
		ChangeTheme(currentThemeUid, currentVolume, fadeTime: 2f);
	}



	/// <summary>
	/// Looks up the clip for themeUid, saves the uid and volume, and starts the crossfade.
	/// </summary>
	public void ChangeTheme(string themeUid, float volume = 1f, float fadeTime = 2f) {
		var music = AssetReferenceInfo.GetAsset<AudioClip>(themeUid);
		// A request for the clip already playing returns here before anything is saved, so a new
		// volume for the same theme is neither applied nor stored.
		if (currentSource != null && currentSource.clip == music) {
			return;
		}

		Storage.SetString("sys.MusicTheme", themeUid);
		Storage.SetFloat("sys.MusicThemeVolume", volume);

		// The fade runs on Scheduler rather than on this object, so its lifetime follows that
		// object.
		Scheduler.instance.StartCoroutine(FadeMixTheme(music, volume, fadeTime));
	}

	/// <summary>
	/// Crossfades linearly over fadeTime seconds. Example: musicVolume 0.8, volume 1, fadeTime 2,
	/// at 0.5 s elapsed the new source is at 0.8*0.25 = 0.2 and the old one at 0.8*0.75 = 0.6.
	/// </summary>
	IEnumerator FadeMixTheme(AudioClip newTheme, float volume, float fadeTime) {
		// Create new source in camera
		AudioSource newSource = CameraSingleton.instance.cam.gameObject.AddComponent<AudioSource>();
		newSource.playOnAwake = true;
		newSource.clip = newTheme;
		newSource.volume = 0;
		newSource.loop = true;
		newSource.Play();
        newSource.rolloffMode = AudioRolloffMode.Linear;
        newSource.maxDistance = 50;

		float elapsedTime = 0f;
		// Loop for smooth mix
		while (elapsedTime < fadeTime) {
			elapsedTime += Time.deltaTime;
			// GamePreferences.musicVolume is read on every frame, so a preference change during
			// the fade takes effect immediately.
			newSource.volume = GamePreferences.instance.musicVolume * volume * elapsedTime / fadeTime;
			if (currentSource != null) {
				currentSource.volume = GamePreferences.instance.musicVolume * volume * (1 - elapsedTime / fadeTime);
			}

			yield return new WaitForEndOfFrame();
		}
		// Dispose previous source
		if (currentSource != null) {
			// Only the AudioSource component is destroyed, not the camera object it sits on.
			Destroy(currentSource);
		}
		currentSource = newSource;
	}

    /// <summary>
    /// Position defaults to Vector3.zero when omitted. The pooled source stays parented under this
    /// manager while it plays.
    /// </summary>
    public void Play(AudioClip clip, [Optional] Vector3 position, float volume = 1){
        StartCoroutine(DoPlay(clip, transform, position, volume));
    }
    
    public void PlayUI(AudioClip clip, float volume = 1)
    {
        // Parents the source to the camera and places it at the camera's position, so a UI sound
        // follows the view.
        var t = CameraSingleton.instance.cam.transform;
        StartCoroutine(DoPlay(clip, t, t.position, volume));
    }
    
    
    /// <summary>
    /// Starts a loop at position under the caller's uid. Calling again with the same uid reuses and
    /// retargets that source, replacing its clip, position and volume instead of taking a second
    /// source.
    /// </summary>
    public void PlayLooped(AudioClip clip, Vector3 position, string uid, float volume = 1)
    {
        AudioSource src = null;
        if (buzySources.ContainsKey(uid))
        {
            src = buzySources[uid];
        }
        else
        {
            if (freeSources.Count == 0)
                AddFreeSource();
            src = freeSources.Dequeue();
        }
        
        src.loop = true;
        src.clip = clip;
        src.transform.position = position;
        src.volume = volume;
        buzySources[uid] = src;
        
        src.Play();
    }
    
    /// <summary>
    /// Ends the loop for uid and returns its source to the pool. An unknown uid does nothing.
    /// </summary>
    public void Stop(string uid)
    {
        if (buzySources.ContainsKey(uid))
        {
            var src = buzySources[uid];
            
            buzySources.Remove(uid);
            
            src.Stop();
            // Reset before returning to the pool so the next user finds no clip, no looping and
            // full volume.
            src.transform.position = Vector3.zero;
            src.loop = false;
            src.clip = null;
            src.volume = 1f;
            freeSources.Enqueue(src);
        }
    }
    
    public void StopAll()
    {
        // The keys are copied first because Stop removes entries from buzySources, and changing a
        // dictionary while enumerating it throws.
        foreach(var uid in buzySources.Keys.ToArray())
            Stop(uid);
    }

    /// <summary>
    /// Takes a pooled source, plays clip once at position under root, and waits for the clip's
    /// length before giving the source back.
    /// </summary>
    IEnumerator DoPlay(AudioClip clip, Transform root, Vector3 position, float volume = 1){
        if (freeSources.Count == 0) {
            AddFreeSource();
        }
        AudioSource src = freeSources.Dequeue();
		// SetParent keeps the world position here, and the next line then places the source
		// explicitly.
		src.transform.SetParent(root);
		src.transform.position = position;
        src.PlayOneShot(clip, volume);
        // Returned to the pool, under this object again, after the clip's length, measured in
        // scaled time.
        yield return new WaitForSeconds(clip.length);
        // Re-parenting matters for PlayUI sources, which would otherwise stay attached to the
        // camera.
        src.transform.SetParent(transform);
        freeSources.Enqueue(src);
    }
}
