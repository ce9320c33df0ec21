// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Mathf
	{
		public const float Deg2Rad = 0;
		public const float PI = 0;
		public const float Rad2Deg = 0;
		public static float Abs(float f) { throw new NotImplementedException(); }
		public static int Abs(int value) { throw new NotImplementedException(); }
		public static float Atan2(float y, float x) { throw new NotImplementedException(); }
		public static float Ceil(float f) { throw new NotImplementedException(); }
		public static int CeilToInt(float f) { throw new NotImplementedException(); }
		public static int Clamp(int value, int min, int max) { throw new NotImplementedException(); }
		public static float Clamp01(float value) { throw new NotImplementedException(); }
		public static float Cos(float f) { throw new NotImplementedException(); }
		public static int FloorToInt(float f) { throw new NotImplementedException(); }
		public static float Lerp(float a, float b, float t) { throw new NotImplementedException(); }
		public static float Max(float a, float b) { throw new NotImplementedException(); }
		public static int Max(int a, int b) { throw new NotImplementedException(); }
		public static float Min(float a, float b) { throw new NotImplementedException(); }
		public static int Min(int a, int b) { throw new NotImplementedException(); }
		public static float Round(float f) { throw new NotImplementedException(); }
		public static int RoundToInt(float f) { throw new NotImplementedException(); }
		public static float Sin(float f) { throw new NotImplementedException(); }
		public static float Sqrt(float f) { throw new NotImplementedException(); }
	}
}
