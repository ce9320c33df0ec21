// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class AnimationState
	{
		internal AnimationState(AnimationClip clip) { this.clip = clip; }
		public AnimationClip clip { get; private set; }
	}
}
