// Stand-in for the Unity engine.
namespace UnityEngine.UI
{
	public static partial class LayoutRebuilder
	{
		// Layout is only computed for drawing, and nothing is drawn.
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}
}
