// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawIcon(Vector3 center, string name) { throw new NotImplementedException(); }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { throw new NotImplementedException(); }
		public static void DrawLine(Vector3 from, Vector3 to) { throw new NotImplementedException(); }
		public static void DrawSphere(Vector3 center, float radius) { throw new NotImplementedException(); }
	}
}
