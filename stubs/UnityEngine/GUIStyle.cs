// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class GUIStyle
	{
		public GUIStyle(GUIStyle other) { throw new NotImplementedException(); }
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public GUIStyleState normal { get; set; }
		public RectOffset padding { get; set; }
		public bool wordWrap { get; set; }
	}
}
