// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Random
	{
		public static float Range(float min, float max) { throw new NotImplementedException(); }
		public static int Range(int min, int max) { throw new NotImplementedException(); }
	}
}
