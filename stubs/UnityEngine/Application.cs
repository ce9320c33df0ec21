// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static string absoluteURL { get; }
		public static string dataPath { get; }
		public static bool isConsolePlatform { get; }
		public static bool isEditor { get; }
		public static bool isMobilePlatform { get; }
		public static bool isPlaying { get; }
		public static bool isWebPlayer { get; }
		public static string persistentDataPath { get; }
		public static string streamingAssetsPath { get; }
		public static SystemLanguage systemLanguage { get; }
		public static int targetFrameRate { get; set; }
		public static string temporaryCachePath { get; }
		public static string version { get; }
		public static event Application.LogCallback logMessageReceived;
		public static void OpenURL(string url) { throw new NotImplementedException(); }
		public static void Quit() { throw new NotImplementedException(); }
	}
}
