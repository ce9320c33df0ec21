// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial struct Vector3
	{
		public Vector3(float x, float y, float z) : this() { throw new NotImplementedException(); }
		public float x;
		public float y;
		public float z;
		public static Vector3 forward { get; }
		public float magnitude { get; }
		public static Vector3 one { get; }
		public static Vector3 right { get; }
		public float sqrMagnitude { get; }
		public static Vector3 up { get; }
		public static Vector3 zero { get; }
		public float this[int index] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { throw new NotImplementedException(); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { throw new NotImplementedException(); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { throw new NotImplementedException(); }
		public static bool operator ==(Vector3 lhs, Vector3 rhs) { throw new NotImplementedException(); }
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { throw new NotImplementedException(); }
		public static Vector3 operator *(Vector3 a, float d) { throw new NotImplementedException(); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { throw new NotImplementedException(); }
		public static Vector3 operator -(Vector3 a) { throw new NotImplementedException(); }
	}
}
