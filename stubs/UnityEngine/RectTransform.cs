// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
		public Vector2 anchorMax { get; set; }
		public Vector2 anchorMin { get; set; }
		public Vector2 pivot { get; set; }
		public Rect rect { get; }
		public Vector2 sizeDelta { get; set; }
		public void GetWorldCorners(Vector3[] fourCornersArray) { throw new NotImplementedException(); }
	}
}
