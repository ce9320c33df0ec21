// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial struct Rect
	{
		public Rect(float x, float y, float width, float height) : this() { throw new NotImplementedException(); }
		public float height { get; set; }
		public Vector2 size { get; set; }
		public float width { get; set; }
		public float x { get; set; }
		public float xMax { get; set; }
		public float xMin { get; set; }
		public float y { get; set; }
		public float yMax { get; set; }
		public float yMin { get; set; }
	}
}
