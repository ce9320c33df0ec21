// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial struct Quaternion
	{
		public Quaternion(float x, float y, float z, float w) : this() { throw new NotImplementedException(); }
		public float w;
		public float x;
		public float y;
		public float z;
		public Vector3 eulerAngles { get; set; }
		public static Quaternion identity { get; }
		public static float Angle(Quaternion a, Quaternion b) { throw new NotImplementedException(); }
		public static Quaternion Euler(Vector3 euler) { throw new NotImplementedException(); }
		public static Quaternion Euler(float x, float y, float z) { throw new NotImplementedException(); }
		public static Quaternion LookRotation(Vector3 forward) { throw new NotImplementedException(); }
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { throw new NotImplementedException(); }
		public static Quaternion operator *(Quaternion lhs, Quaternion rhs) { throw new NotImplementedException(); }
	}
}
