// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class PlayerPrefs
	{
		public static void DeleteAll() { throw new NotImplementedException(); }
		public static int GetInt(string key, int defaultValue) { throw new NotImplementedException(); }
		public static string GetString(string key, string defaultValue) { throw new NotImplementedException(); }
		public static bool HasKey(string key) { throw new NotImplementedException(); }
		public static void Save() { throw new NotImplementedException(); }
		public static void SetInt(string key, int value) { throw new NotImplementedException(); }
		public static void SetString(string key, string value) { throw new NotImplementedException(); }
	}
}
