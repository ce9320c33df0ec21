// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial struct Vector2
	{
		public Vector2(float x, float y) : this() { throw new NotImplementedException(); }
		public float x;
		public float y;
		public float magnitude { get; }
		public static Vector2 one { get; }
		public static Vector2 zero { get; }
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { throw new NotImplementedException(); }
		public static Vector2 Scale(Vector2 a, Vector2 b) { throw new NotImplementedException(); }
		public static Vector2 operator +(Vector2 a, Vector2 b) { throw new NotImplementedException(); }
		public static implicit operator Vector2(Vector3 v) { throw new NotImplementedException(); }
		public static Vector2 operator *(Vector2 a, float d) { throw new NotImplementedException(); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { throw new NotImplementedException(); }
	}
}
