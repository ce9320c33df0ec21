// Stand-in for the Unity engine.
using System;
using System.Globalization;

namespace UnityEngine
{
	public partial struct Vector2
	{
		public Vector2(float x, float y) : this() { this.x = x; this.y = y; }
		public float x;
		public float y;
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }
		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector2 Scale(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}
}
