// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class AnimationEvent
	{
		public string functionName;
		public string stringParameter;
		public float time;
	}
}
