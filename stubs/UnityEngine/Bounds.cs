// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size) : this() { throw new NotImplementedException(); }
		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }
		public Vector3 max { get; set; }
		public Vector3 min { get; set; }
		public Vector3 size { get; set; }
		public bool Contains(Vector3 point) { throw new NotImplementedException(); }
		public void Encapsulate(Bounds bounds) { throw new NotImplementedException(); }
		public void SetMinMax(Vector3 min, Vector3 max) { throw new NotImplementedException(); }
	}
}
