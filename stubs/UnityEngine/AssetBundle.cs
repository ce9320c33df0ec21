// Stand-in for the Unity engine: an asset bundle is one JSON file, asset name -> asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public partial class AssetBundle : Object
	{
		// Bundles loaded and not unloaded: references "<bundle>/<asset>" and level names are looked up in them.
		internal static readonly List<AssetBundle> loaded = new List<AssetBundle>();
		private readonly string path;
		private readonly JObject entries;
		internal readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		private AssetBundle(string path, JObject entries)
		{
			this.path = path.Replace('\\', '/');
			this.entries = entries;
			name = Path.GetFileName(path);
		}

		// The bundle in a file's text; null when it is not a bundle.
		internal static AssetBundle FromJson(string path, string json)
		{
			JObject entries;
			try { entries = JObject.Parse(json); }
			catch (Exception) { return null; }
			var bundle = new AssetBundle(path, entries);
			loaded.Add(bundle);
			return bundle;
		}

		public static AssetBundle LoadFromFile(string path)
		{
			return File.Exists(path) ? FromJson(path, File.ReadAllText(path)) : null;
		}

		private static bool IsScene(JToken e)
		{
			return e is JObject && (string)e["$type"] == "Scene";
		}

		// The entry key for a name: exact, else ignoring case, else by file name without extension.
		private string Key(string name)
		{
			if (entries.ContainsKey(name))
				return name;
			return entries.Properties().Select(p => p.Name).FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(Path.GetFileNameWithoutExtension(k), name, StringComparison.OrdinalIgnoreCase));
		}

		public bool Contains(string name) { return Key(name) != null; }
		public string[] GetAllAssetNames() { return entries.Properties().Where(p => !IsScene(p.Value)).Select(p => p.Name).ToArray(); }
		public string[] GetAllScenePaths() { return entries.Properties().Where(p => IsScene(p.Value)).Select(p => p.Name).ToArray(); }

		public T[] LoadAllAssets<T>()
		{
			return GetAllAssetNames().Where(k => typeof(T).IsAssignableFrom(AssetReader.TypeOf(entries[k]))).Select(k => LoadAsset(k, typeof(T))).OfType<T>().ToArray();
		}

		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

		internal Object LoadAsset(string name, Type type)
		{
			string key = Key(name);
			if (key == null || IsScene(entries[key]))
				return AssetReader.IsArt(type) ? AssetReader.Placeholder(type, name) : null;
			Object asset;
			if (!assets.TryGetValue(key, out asset))
				asset = AssetReader.Build(entries[key], key, this, a => assets[key] = a);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }

		public void Unload(bool unloadAllLoadedObjects)
		{
			loaded.Remove(this);
			if (unloadAllLoadedObjects)
				foreach (Object asset in assets.Values)
					Destroy(asset);
			assets.Clear();
		}

		// The scene entry of a level name ("<Location>__<Scene>") in a loaded bundle.
		internal static List<GameObject> LoadScene(string levelName)
		{
			foreach (AssetBundle b in loaded)
				foreach (string scene in b.GetAllScenePaths())
					if (Path.GetFileNameWithoutExtension(scene) == levelName)
						return AssetReader.BuildScene((JObject)b.entries[scene], b);
			return null;
		}

		internal static int SceneCount { get { return loaded.Sum(b => b.GetAllScenePaths().Length); } }

		// "<bundle>/<asset>" in a loaded bundle.
		internal static Object LoadReference(string reference, Type type)
		{
			for (int i = reference.IndexOf('/'); i > 0; i = reference.IndexOf('/', i + 1))
			{
				string bundleName = reference.Substring(0, i), asset = reference.Substring(i + 1);
				AssetBundle b = loaded.FirstOrDefault(x => x.path.EndsWith("/" + bundleName) && x.Contains(asset));
				if (b != null)
					return b.LoadAsset(asset, type);
			}
			return null;
		}
	}
}
