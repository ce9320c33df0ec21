// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
		public bool interactable = true;
	}
}
