// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class GUI
	{
		public static GUISkin skin { get; set; }
		public static void Box(Rect position, string text, GUIStyle style) { throw new NotImplementedException(); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { throw new NotImplementedException(); }
	}
}
