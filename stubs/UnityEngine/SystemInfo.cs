// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class SystemInfo
	{
		public static string deviceModel { get; }
		public static string operatingSystem { get; }
	}
}
