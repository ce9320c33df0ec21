// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Physics
	{
		public static bool CheckSphere(Vector3 position, float radius, int layerMask) { throw new NotImplementedException(); }
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask) { throw new NotImplementedException(); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { throw new NotImplementedException(); }
		public static RaycastHit[] RaycastAll(Ray ray) { throw new NotImplementedException(); }
	}
}
