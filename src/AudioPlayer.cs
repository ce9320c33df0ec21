/*
 * Plays the given object through AudioManager at this position, and ignores anything that is not
 * an AudioClip.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour {
	public float volume = 1;
	public void PlaySound(Object clip)
	{
		var ac = clip as AudioClip;
		if (ac != null) {
			AudioManager.instance.Play(ac, transform.position, volume);
		}
	}
}
