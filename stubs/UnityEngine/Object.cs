// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class Object
	{
		public HideFlags hideFlags { get; set; }
		public string name { get; set; }
		public static void Destroy(Object obj) { throw new NotImplementedException(); }
		public static void Destroy(Object obj, float t) { throw new NotImplementedException(); }
		public static void DestroyObject(Object obj) { throw new NotImplementedException(); }
		public static void DontDestroyOnLoad(Object target) { throw new NotImplementedException(); }
		public int GetInstanceID() { throw new NotImplementedException(); }
		public static T Instantiate<T>(T original) where T : Object { throw new NotImplementedException(); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { throw new NotImplementedException(); }
		public static bool operator ==(Object x, Object y) { throw new NotImplementedException(); }
		public static implicit operator bool(Object exists) { throw new NotImplementedException(); }
		public static bool operator !=(Object x, Object y) { throw new NotImplementedException(); }
	}
}
