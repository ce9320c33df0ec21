// Stand-in for the Unity engine.

namespace UnityEngine
{
	[System.Serializable]
	public partial class AnimationEvent
	{
		public string functionName;
		public string stringParameter;
		public float time;
	}
}
