// Stand-in for the Unity engine.

namespace UnityEngine
{
	// Immediate-mode drawing draws nothing here.
	public static partial class GUI
	{
		static GUISkin s;
		public static GUISkin skin { get { return s ?? (s = new GUISkin()); } set { s = value; } }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
	}
}
