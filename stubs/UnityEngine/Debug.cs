// Stand-in for the Unity engine: the log, written to the console and passed to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public static partial class Debug
	{
		static void Write(object message, string stackTrace, LogType type)
		{
			var text = message == null ? "Null" : message.ToString();
			(type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? text : type + ": " + text + (stackTrace == "" ? "" : "\n" + stackTrace));
			Application.RaiseLog(text, stackTrace, type);
		}

		/// <summary>
		/// Plain log entries carry an empty stack trace here, where Unity normally records the
		/// caller's.
		/// </summary>
		public static void Log(object message) { Write(message, "", LogType.Log); }
		/// <summary>
		/// Context is ignored.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message) { Write(message, "", LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception); }
		public static void LogWarning(object message) { Write(message, "", LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
	}
}
