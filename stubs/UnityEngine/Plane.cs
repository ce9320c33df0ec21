// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial struct Plane
	{
		public Plane(Vector3 inNormal, Vector3 inPoint) : this() { throw new NotImplementedException(); }
		public bool Raycast(Ray ray, out float enter) { throw new NotImplementedException(); }
	}
}
