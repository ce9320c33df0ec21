// Stand-in for the Unity engine.

namespace UnityEngine
{
	// Sounds nothing; a clip counts as playing for its length in game time (a looped one until Stop).
	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float maxDistance = 500f;
		public bool playOnAwake = true;
		public AudioRolloffMode rolloffMode;
		public float volume = 1f;
		float playingUntil = float.NegativeInfinity;
		bool played;
		public bool isPlaying { get { return Time.time < playingUntil || played && loop; } }
		public void Play()
		{
			played = clip != null;
			playingUntil = played ? Time.time + clip.length : float.NegativeInfinity;
		}
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null)
				playingUntil = Mathf.Max(playingUntil, Time.time + clip.length);
		}
		public void Stop() { played = false; playingUntil = float.NegativeInfinity; }
	}
}
