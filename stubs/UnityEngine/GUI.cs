// Stand-in for the Unity engine.
using System.Collections.Generic;

namespace UnityEngine
{
	// Immediate-mode drawing draws nothing here; the texts of the boxes drawn in the last OnGUI pass are kept for the host and tests to see.
	public static partial class GUI
	{
		static GUISkin s;
		public static readonly List<string> boxes = new List<string>();
		public static GUISkin skin { get { return s ?? (s = new GUISkin()); } set { s = value; } }
		public static void Box(Rect position, string text, GUIStyle style) { boxes.Add(text); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
	}
}
