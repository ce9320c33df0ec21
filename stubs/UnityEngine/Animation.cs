// Stand-in for the Unity engine.
using System;
using System.Collections;

namespace UnityEngine
{
	// Holds its clips; Play runs the default clip in game time without animating anything, sending
	// the clip's events to the object at their times.
	public partial class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public AnimationClip[] clips = new AnimationClip[0];
		AnimationClip playing;
		float playTime;
		public int GetClipCount() { return clips.Length; }
		public IEnumerator GetEnumerator() { return Array.ConvertAll(clips, c => new AnimationState(c)).GetEnumerator(); }
		public bool Play()
		{
			playing = clip;
			playTime = 0f;
			return playing != null;
		}
		void Update()
		{
			if (playing == null)
				return;
			float from = playTime;
			playTime += Time.deltaTime;
			AnimationClip c = playing;
			bool ends = playTime >= c.length;
			foreach (AnimationEvent e in c.events)
				if (e.time >= from && (e.time < playTime || ends))
				{
					if (string.IsNullOrEmpty(e.stringParameter))
						SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
					else
						SendMessage(e.functionName, e.stringParameter);
				}
			if (playing == c && ends)
				playing = null;
		}
	}
}
