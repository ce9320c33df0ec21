// Stand-in for the Unity engine: loading scenes.
using System;

namespace UnityEngine
{
	public static partial class Application
	{
		public static int levelCount { get; }
		public static int loadedLevel { get; }
		public static string loadedLevelName { get; }
		public static void LoadLevel(int index) { throw new NotImplementedException(); }
		public static void LoadLevel(string name) { throw new NotImplementedException(); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { throw new NotImplementedException(); }
		public static AsyncOperation LoadLevelAsync(int index) { throw new NotImplementedException(); }
		public static AsyncOperation LoadLevelAsync(string levelName) { throw new NotImplementedException(); }
	}
}
