// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Debug
	{
		public static void Log(object message) { throw new NotImplementedException(); }
		public static void Log(object message, Object context) { throw new NotImplementedException(); }
		public static void LogError(object message) { throw new NotImplementedException(); }
		public static void LogError(object message, Object context) { throw new NotImplementedException(); }
		public static void LogException(Exception exception) { throw new NotImplementedException(); }
		public static void LogWarning(object message) { throw new NotImplementedException(); }
		public static void LogWarning(object message, Object context) { throw new NotImplementedException(); }
	}
}
