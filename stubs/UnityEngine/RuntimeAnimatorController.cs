// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class RuntimeAnimatorController : Object
	{
		public RuntimeAnimatorController() { }
		public RuntimeAnimatorController(string name) { this.name = name; }
		public AnimationClip[] animationClips = new AnimationClip[0];
	}
}
