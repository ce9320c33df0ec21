// Stand-in for the Unity engine: loading scenes (a load completes in the next frame, as in Unity). The build holds "Loading" (0) and "Blank", both empty; a location's scene comes from a loaded bundle.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Application
	{
		private static readonly string[] builtInLevels = { "Loading", "Blank" };

		public static int levelCount { get { return builtInLevels.Length + AssetBundle.SceneCount; } }
		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; } = builtInLevels[0];
		public static void LoadLevel(int index) { LoadLevel(builtInLevels[index]); }
		public static void LoadLevel(string name) { LoadAsync(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return LoadAsync(levelName, true); }
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(builtInLevels[index]); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return LoadAsync(levelName, false); }

		private static AsyncOperation LoadAsync(string name, bool additive)
		{
			List<GameObject> roots = Roots(name);
			return roots == null ? null : new AsyncOperation(() => Load(name, roots, additive));
		}

		// The level's root objects (built as assets); null when no such level is in the build or a loaded bundle.
		private static List<GameObject> Roots(string name)
		{
			List<GameObject> roots = Array.IndexOf(builtInLevels, name) >= 0 ? new List<GameObject>() : AssetBundle.LoadScene(name);
			if (roots == null)
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return roots;
		}

		private static void Load(string name, List<GameObject> roots, bool additive)
		{
			if (roots == null)
				return;
			if (!additive)
			{
				Engine.UnloadScene();
				int index = Array.IndexOf(builtInLevels, name);
				loadedLevel = index >= 0 ? index : builtInLevels.Length;
				loadedLevelName = name;
			}
			foreach (GameObject root in roots)
				Object.Instantiate(root).name = root.name;
		}
	}
}
