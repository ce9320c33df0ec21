// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class AnimationClip : Object
	{
		public AnimationEvent[] events = new AnimationEvent[0];
		public float length;
	}
}
