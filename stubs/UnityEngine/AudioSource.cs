// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float maxDistance { get; set; }
		public bool playOnAwake { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public float volume { get; set; }
		public void Play() { throw new NotImplementedException(); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { throw new NotImplementedException(); }
		public void Stop() { throw new NotImplementedException(); }
	}
}
