// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Time
	{
		public static float deltaTime { get; }
		public static int frameCount { get; }
		public static float realtimeSinceStartup { get; }
		public static float time { get; }
		public static float timeScale { get; set; }
		public static float unscaledTime { get; }
	}
}
