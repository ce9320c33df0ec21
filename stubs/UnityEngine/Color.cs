// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial struct Color
	{
		public Color(float r, float g, float b) : this() { throw new NotImplementedException(); }
		public Color(float r, float g, float b, float a) : this() { throw new NotImplementedException(); }
		public float a;
		public float b;
		public float g;
		public float r;
		public static Color black { get; }
		public static Color cyan { get; }
		public static Color green { get; }
		public static Color red { get; }
		public static Color white { get; }
		public static Color yellow { get; }
		public static Color Lerp(Color a, Color b, float t) { throw new NotImplementedException(); }
		public static bool operator ==(Color lhs, Color rhs) { throw new NotImplementedException(); }
		public static bool operator !=(Color lhs, Color rhs) { throw new NotImplementedException(); }
	}
}
