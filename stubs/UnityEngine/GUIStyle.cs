// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class GUIStyle
	{
		public GUIStyle() { }
		/// <summary>
		/// Copies six fields only; Unity's copy takes them all.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
			alignment = other.alignment;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			normal = new GUIStyleState { textColor = other.normal.textColor };
			padding = other.padding;
			wordWrap = other.wordWrap;
		}
		public TextAnchor alignment;
		public int fontSize;
		public FontStyle fontStyle;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset padding = new RectOffset(0, 0, 0, 0);
		public bool wordWrap;
	}
}
