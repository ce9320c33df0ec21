// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}
}
