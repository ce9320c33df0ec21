// Stand-in for the Unity engine: Resources.Load reads <dataPath>/Resources/<path>.json (or .txt for a TextAsset).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static partial class Resources
	{
		private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// The scene's objects (inactive ones too) and the loaded assets.
		public static T[] FindObjectsOfTypeAll<T>()
		{
			var all = new List<Object>(assets.Values);
			foreach (GameObject g in GameObject.Scene())
			{
				all.Add(g);
				all.AddRange(g.GetComponents<Component>());
			}
			foreach (AssetBundle b in AssetBundle.loaded)
				all.AddRange(b.assets.Values);
			return all.OfType<T>().ToArray();
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		internal static Object Load(string path, Type type)
		{
			string file = Path.Combine(Application.dataPath, "Resources", path);
			Object asset;
			if (type == typeof(TextAsset))
			{
				string text = File.Exists(file + ".txt") ? file + ".txt" : File.Exists(file + ".json") ? file + ".json" : null;
				// Each call makes a new TextAsset here; Unity hands back the same loaded object.
				return text == null ? null : new TextAsset(File.ReadAllText(text)) { name = Path.GetFileName(path) };
			}
			if (!assets.TryGetValue(file, out asset) && File.Exists(file + ".json"))
				asset = AssetReader.Build(JToken.Parse(File.ReadAllText(file + ".json")), path, null, a => assets[file] = a);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		/// <summary>
		/// Does nothing here; Unity frees the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
