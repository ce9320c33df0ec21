// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Input
	{
		public static bool anyKeyDown { get; }
		public static Vector3 mousePosition { get; }
		public static int touchCount { get; }
		public static bool GetButtonDown(string buttonName) { throw new NotImplementedException(); }
		public static bool GetButtonUp(string buttonName) { throw new NotImplementedException(); }
		public static bool GetKey(KeyCode key) { throw new NotImplementedException(); }
		public static bool GetKeyDown(KeyCode key) { throw new NotImplementedException(); }
		public static bool GetKeyUp(KeyCode key) { throw new NotImplementedException(); }
		public static bool GetMouseButton(int button) { throw new NotImplementedException(); }
		public static bool GetMouseButtonDown(int button) { throw new NotImplementedException(); }
		public static bool GetMouseButtonUp(int button) { throw new NotImplementedException(); }
		public static Touch GetTouch(int index) { throw new NotImplementedException(); }
	}
}
