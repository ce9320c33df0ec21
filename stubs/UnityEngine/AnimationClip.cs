// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class AnimationClip : Object
	{
		public AnimationClip() { }
		public AnimationClip(string name, float length = 0f) { this.name = name; this.length = length; }
		public AnimationEvent[] events = new AnimationEvent[0];
		public float length;
	}
}
