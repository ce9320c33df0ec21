using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using MiniJSON;
using System.IO;
using System.Linq;
using System.Diagnostics;
using Ionic.Zlib;
using Debug = UnityEngine.Debug;

namespace AssetBundles
{
	[DoNotRequirePrefab]
	public partial class AssetBundleManager : Singleton<AssetBundleManager>
	{
		// Variables
		private const string SimulationModeMenuItem = "BrateVan/Simulate Asset Bundles";
		private static readonly Hash128 BadBundleHash = new Hash128(0, 0, 0, 0); 
		public enum ELogMode { All, JustErrors };
		public enum ELogType { Info, Warning, Error };
        static ELogMode logMode = ELogMode.All;

		internal static AssetBundleManifest embeddedManifest = null;
		internal static AssetBundleManifest loadedManifest = null;
		// Bundles which mustn't be unloaded
		private static HashSet<string> rootBundles = new HashSet<string> ();
		// all useful bundles.
		private static Dictionary<string, LoadedAssetBundle> loadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
		// loading, but not loaded bundles
		private static Dictionary<string, CachedRequest> downloadingWWWs = new Dictionary<string, CachedRequest>();
		// error messages
		private static Dictionary<string, string> downloadingErrors = new Dictionary<string, string>();
		// Bundle in progress loading
		private static List<AssetBundleLoadOperation> inProgressOperations = new List<AssetBundleLoadOperation>();
		// dependencies of root bundles, in the order of downloading. from bundles manifest
		private static Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();
		
		private static string[] activeVariants = new string[] {};
		
		// Properties properties properties
		// bundle names and their sizes
		private static Dictionary<string, long> bundlesToLoadAndTheirSizes = new Dictionary<string, long>(); 
		private	static int numBundlesDownloaded = 0;

		// custom asset uid -> bundle name
		private static Dictionary<string, string> bundlesForCustomAssetsUids = new Dictionary<string, string>();
		// location name -> custom bundles of that location
		private static Dictionary<string, List<string>> customBundlesInLocations = new Dictionary<string, List<string>>();

		// progress of all bundles
		public static bool HasErrors 
		{
			get 
			{
				return downloadingErrors.Count > 0;
			}
		}
		public static string ErrorMessages 
		{
			get 
			{
				return HasErrors ? string.Join("\n", downloadingErrors.Select(p => p.Key + " => " + p.Value).ToArray()) : null;
			}
		}

        public static void ClearErrors()
        {
            downloadingErrors.Clear();
        }
		
		public static float Progress 
		{
			get 
			{
				if (loadedManifest == null) {
					return 0;
				}
				
				var valid = downloadingWWWs.Where(kv => !kv.Value.loadInBackground).ToList();
				if (valid.Count + numBundlesDownloaded == 0) {
					return 1;
				}

				return (valid.Sum(kv => kv.Value.progress) + numBundlesDownloaded) / (valid.Count + numBundlesDownloaded);
			}
		}

		private static void Log(ELogType logType, string text)
		{
			if (logType == ELogType.Error)
				Logging.Warn("[AssetBundleManager] " + text);
			else if (logMode == ELogMode.All)
				Logging.Trace("[AssetBundleManager] " + text);
		}

		protected static string ServerURL = null;
		private static string GetServerAssetPath (string relativePath)
		{
			if (string.IsNullOrEmpty(ServerURL)) {
				Logging.Error("(string.IsNullOrEmpty(ServerURL)) for " + relativePath);
				return relativePath;
			}
			return PathExtension.Combine(ServerURL, relativePath);
		}

		private static string GetStreamingAssetsPath (string relativePath) 
		{
			if (Application.isWebPlayer) {
				return PathExtension.Combine (Path.GetDirectoryName (Application.absoluteURL), "StreamingAssets", relativePath);
			} 
			else if (Application.isMobilePlatform || Application.isConsolePlatform) {
				return "file://" + PathExtension.Combine (Application.streamingAssetsPath, relativePath);
			} 
			else {
				// For standalone player.
				return "file://" + PathExtension.Combine(Application.streamingAssetsPath, relativePath);
			}
		}

		public static void SetServerUrl(string absolutePath) {
			ServerURL = absolutePath.Trim (new char[] {'/'}) + "/";
		}

		public static LoadedAssetBundle GetLoadedAssetBundle (string assetBundleName, out string error)
		{
			if (downloadingErrors.TryGetValue(assetBundleName, out error))
				return null;

			LoadedAssetBundle bundle = null;
			loadedAssetBundles.TryGetValue(assetBundleName, out bundle);
			if (bundle == null)
				return null;

			// No dependencies are recorded, only the bundle itself is required.
			string[] dependencies = null;
			if (!AssetBundleManager.dependencies.TryGetValue(assetBundleName, out dependencies))
				return bundle;

			// Make sure all dependencies are loaded
			foreach (var dependency in dependencies)
			{
				if (downloadingErrors.TryGetValue(dependency, out error))
					return bundle;
				
				// Wait all the dependent assetBundles being loaded.
				LoadedAssetBundle dependentBundle;
				loadedAssetBundles.TryGetValue(dependency, out dependentBundle);
				if (dependentBundle == null)
					// not all dependencies has been loaded
					return null;
			}

			return bundle;
		}

		// init bundle manifest with
		// - embedded manifest
		public static IEnumerator InitializeForGame()
		{
			var platform = "ios";
            #if PT_SERVER_ANDROID
            platform = "android";
            #endif

			SetServerUrl(PathExtension.CombineURL(Config.instance.CDNPath, "/data/bundles/", Constants.Bundles.BundlesFormatVersion) + "/" + platform + "/");
			
			InstantiateSingleton (); // force creation. We need render coroutine
			UnloadAllBundles (); // we need this to reload manifest if it was already loaded in previous location

			List<Coroutine> blockingOps = new List<Coroutine> ();
			AssetBundleLoadAssetOperation bundlesInfoLoadOperation = null;
			AssetBundleLoadAssetOperation customBundlesInfoLoadOperation = null;

			rootBundles.Clear ();

			// int this case there are embedded bundles. Lets load the embedded bundles.manifest if it exists
			var embeddedPath = GetStreamingAssetsPath("bundles");
			if(File.Exists(embeddedPath.Replace("file://",string.Empty))) {
				yield return Scheduler.instance.StartCoroutine (
					LoadAssetBundleManifest ("bundles"
					                         , embeddedPath	, x => 	{
				                                Logging.Warn("EmbededManifestLoaded");
				                                embeddedManifest = x;
					                         	})	);
				UnloadAssetBundle ("bundles");
			}

			// from the very beginning - load remote manifest
			yield return Scheduler.instance.StartCoroutine(
					LoadAssetBundleManifest ("bundles.asset"
					                         , GetServerAssetPath ("bundles.asset"),
					                         x => {
						loadedManifest = x; Debug.Log("Remote Manifest Loaded");
						}	) );
			// we can unload remote manifest asset Bundle, it will be stored in loadedManifest field
			UnloadAssetBundle("bundles.asset");
		
			// next - download bundles with scene files for game
			// waiting for all files
			yield return Scheduler.WaitFor( () => downloadingWWWs.Count == 0 );
			Logging.Warn ("Initializing for game: " + embeddedManifest + ", " + loadedManifest);
			
			// schedule downloading
			LoadAssetBundle("auto/model.asset");
			LoadAssetBundle("auto/icons.asset");
			LoadAssetBundle("auto/animations.asset");
			LoadAssetBundle("auto/globalparameters.asset");
			// load custom bundles mapping
			bundlesInfoLoadOperation = LoadAssetAsync("auto/model-bundles.asset", "Assets/Hidden/CustomAssetsBundles.json", typeof(TextAsset));
			blockingOps.Add(Scheduler.instance.StartCoroutine(bundlesInfoLoadOperation));
			customBundlesInfoLoadOperation = LoadAssetAsync("auto/model-bundles.asset", "Assets/Hidden/CustomBundlesInLocations.json", typeof(TextAsset));
			blockingOps.Add(Scheduler.instance.StartCoroutine(customBundlesInfoLoadOperation));
			// gameprefs is small, but still, for showing reconnect windows we want it to be loaded 
			var gameprefsLoadOperation = LoadAssetAsync("auto/gameprefs.asset", "GamePreferences", typeof(GameObject));
			blockingOps.Add(Scheduler.instance.StartCoroutine(gameprefsLoadOperation));

			// Waiting for all manifests or errors
			while (downloadingWWWs.Count > 0)
				yield return new WaitForEndOfFrame();
			if (HasErrors)
			{
				Scheduler.instance.StartCoroutine(SafeNotifyErrors());
				yield break;
			}

			foreach (var op in blockingOps)
			{
				yield return op;
			}

			yield return bundlesInfoLoadOperation;
			yield return customBundlesInfoLoadOperation;
			ParseBundlesInfoAsset(bundlesInfoLoadOperation.GetAsset<TextAsset>());
			ParseCustomBundlesInfoAsset(customBundlesInfoLoadOperation.GetAsset<TextAsset>());
			yield return gameprefsLoadOperation;
			var gameprefsAsset = gameprefsLoadOperation.GetAsset<GameObject>();
			UnityEngine.Object.Instantiate(gameprefsAsset);

			Log(ELogType.Info, "Bundles initialized");

			ClearTotalProgress ();
			if (HasErrors)
			{
				yield return Scheduler.instance.StartCoroutine(SafeNotifyErrors());
			}
			else
			{
				// workaround here: MessageWindow is set as DoNotRequirePrefab, even from prefab
				// instance must be localized before it is destroyed to show errors with proper localization
				if (MessageWindow.HasInstance)
					UnityEngine.Object.Destroy(MessageWindow.instance);
			}
		}

		private static IEnumerator SafeNotifyErrors()
		{
			// destroying objects from gameprefs
			if (GamePreferences.instance != null)
				UnityEngine.Object.Destroy(GamePreferences.instance);
			// Unload all downloaded bundles
			UnloadAllBundles();
			// Load embedded bundle manifest and model definitions for show GUI warnings
			loadedManifest = embeddedManifest;
			LoadAssetBundle("auto/model.asset");

			// gameprefs is small, but still, for showing reconnect windows we want it to be loaded 
			var gameprefsLoadOperation = LoadAssetAsync("auto/gameprefs.asset", "GamePreferences", typeof(GameObject));
			// Waiting for all manifests or errors
			yield return Scheduler.WaitFor(() => downloadingWWWs.Count == 0);

			yield return Scheduler.instance.StartCoroutine(gameprefsLoadOperation);
			var gameprefsAsset = gameprefsLoadOperation.GetAsset<GameObject>();
			UnityEngine.Object.Instantiate(gameprefsAsset);
			yield return new WaitForSeconds(0.5f);
			Model.LoadLanguage();
			MessageWindow.instance.Show(Model.GetText("gui.disconnect"), Model.GetText("gui.disconnect_title"), MessageWindow.Options.QuitOnClose);
		}

		private static long StreamingBundleSizeAt(string path) 
		{
			var assetPath = GetStreamingAssetsPath(path);
			var paths = new string[] {assetPath, assetPath.Replace("file://", string.Empty), assetPath.Replace("file://", string.Empty).Replace("/", "\\")};
			foreach (var p in paths) 
			{
				if (File.Exists(p)) 
				{
					return new FileInfo(p).Length;
				}
			}

			Logging.Warn("Can't find streaming bundle at " + paths.ContentToString(true));
			return 0;
		}

		private static void ParseBundlesInfoAsset (TextAsset textAsset)
		{
			if (textAsset == null) 
			{
				Logging.Error ("BundlesInfo: Text asset is null!");
				return;
			}
			List<object> json = null;
			try {
				json = Json.Deserialize(textAsset.text) as List<object>;
			} catch (Exception ex) {
				Logging.Error("BundlesInfo: Exception while parsing as json: " + ex + "\n\n" + textAsset.text);
				return;
			}
			if (json == null) {
				Logging.Error("BundlesInfo: Can't parse as json: " + textAsset.text);
				return;
			}

			foreach (var bundle in json) {
				var bundleDict = bundle as Dictionary<string, object>;
				if (bundleDict == null) {
					Logging.Error ("BundlesInfo: Can't parse " + bundle + " as Dictionary<string, object> ");
					continue;
				}
				foreach (var entry in bundleDict) {
					var bundleName = entry.Key;
					var objects = entry.Value as List<object>;
					if (objects == null) {
						Logging.Error ("BundlesInfo: Can't parse objects list in bundle " + bundleName);
						continue;
					}

					foreach(var o in objects) {
						bundlesForCustomAssetsUids[o.ToString()] = bundleName;
					}
				}
			}
		}
			
		private static void ParseCustomBundlesInfoAsset (TextAsset textAsset)
		{
			if (textAsset == null) 
			{
				Logging.Error ("ParseCustomBundlesInfoAsset: Text asset is null!");
				return;
			}
			Dictionary<string, object> json = null;
			try {
				json = Json.Deserialize(textAsset.text) as Dictionary<string, object>;
			} catch (Exception ex) {
				Logging.Error("ParseCustomBundlesInfoAsset: Exception while parsing as json: " + ex + "\n\n" + textAsset.text);
				return;
			}
			if (json == null) {
				Logging.Error("ParseCustomBundlesInfoAsset: Can't parse as json: " + textAsset.text);
				return;
			}

			foreach (var bundle in json) {
				var location = bundle.Key;
				var bundleDict = bundle.Value as List<object>;
				if (string.IsNullOrEmpty(location)) {
					Logging.Error ("(string.IsNullOrEmpty(location))");
					continue;
				}
				if (bundleDict == null) {
					Logging.Error ("ParseCustomBundlesInfoAsset: Can't parse " + bundle.Value.GetType().Name + " as List<object> ");
					continue;
				}

				var bundles = customBundlesInLocations.ContainsKey(location) ? customBundlesInLocations[location] : (customBundlesInLocations[location] = new List<string>());
				foreach(var name in bundleDict) {
					if (!bundles.Contains(name.ToString()))
						bundles.Add(name.ToString());
				}
			}
		}

		// MANIFESTS
		private static AssetBundleLoadManifestOperation LoadAssetBundleManifest (string name, string path, Action<AssetBundleManifest> onFinish)
		{
			Logging.Info("Loading asset bundle manifest " + name + " from " + path);
			LoadAssetBundleInternal(name, true, path);
			var operation = new AssetBundleLoadManifestOperation(name, "AssetBundleManifest", typeof(AssetBundleManifest), onFinish);
            inProgressOperations.Add(operation);
			return operation;
		}

		
		protected static void LoadAssetBundle(string assetBundleName, bool loadInBg = false)
		{
			rootBundles.Add(assetBundleName);
			// Check if the assetBundle has already been processed.
			bool isAlreadyProcessed = LoadAssetBundleInternal(assetBundleName, false, null, loadInBg);
			// Load dependencies.
			if (!isAlreadyProcessed)
				LoadDependencies(assetBundleName, loadInBg);
		}

		// Remaps the asset bundle name to the best fitting asset bundle variant.
		protected static string RemapVariantName (string assetBundleName)
		{
			if (loadedManifest == null)
			{
				Debug.LogError("No loaded manifest found.");
				return assetBundleName;
			}

			string[] bundlesWithVariant = loadedManifest.GetAllAssetBundlesWithVariant();
			
			// Split bundle we wan't to load into short bundle name and variant
			string[] split = assetBundleName.Split('.');
			
			int bestFit = int.MaxValue;
			int bestFitIndex = -1;
			
			// Loop all the assetBundles with variant to find the best fit variant assetBundle.
			for (int i = 0;i < bundlesWithVariant.Length;i++)
			{
				string[] curSplit = bundlesWithVariant[i].Split('.');
				if (curSplit[0] != split[0])
					continue;
				
				int found = System.Array.IndexOf(activeVariants, curSplit[1]);
				
				// If there is no active variant found. We still want to use the first
				if (found == -1)
					found = int.MaxValue - 1;
				
				if (found < bestFit)
				{
					bestFit = found;
					bestFitIndex = i;
				}
			}
			
			if (bestFit == (int.MaxValue - 1))
				Debug.LogWarning("Ambigious asset bundle variant chosen because there was no matching active variant: " + bundlesWithVariant[bestFitIndex]);
			
			if (bestFitIndex != -1)
				return bundlesWithVariant[bestFitIndex];
			else
				return assetBundleName;
		}
		// Where we get all the dependencies and load them all.
		protected static bool LoadAssetBundleInternal (string assetBundleName, bool isLoadingAssetBundleManifest, string manifestPath = null, bool loadInBg = false)
		{
			// Already loaded.
			LoadedAssetBundle bundle = null;
			loadedAssetBundles.TryGetValue(assetBundleName, out bundle);
			if (bundle != null) {
				bundle.AddReference();
				return true; 						// already loaded & downloaded - no actions needed
			}
			
			if (downloadingWWWs.ContainsKey (assetBundleName)) {
				if (loadInBg || !downloadingWWWs[assetBundleName].loadInBackground)
					return true; // already downloading - no actions needed
				// a background download is dropped when done, so it starts again in the foreground, with its dependencies
				downloadingWWWs[assetBundleName].Dispose(false);
				downloadingWWWs.Remove(assetBundleName);
			}
			
			// Download
			CachedRequest request = null;
			if (isLoadingAssetBundleManifest) {
				var url = manifestPath;
				if (!url.StartsWith ("file:"))
					url += "?time=" + new TimeSpan (System.DateTime.UtcNow.Ticks).TotalSeconds.ToString ("F0");
				Log (ELogType.Info, "Loading Asset bundle manifest from " + url);
				request = new CachedRequest (url);
			} else {
				if (loadedManifest == null) {
					downloadingErrors["root"] = "Remote manifest missed";
					return false;
				}
				var url = GetBundleUrlConsideringManifests(assetBundleName);

				Log (ELogType.Info, "Loading asset bundle from " + url);
				request = new CachedRequest (url, loadedManifest.GetAssetBundleHash(assetBundleName));
				request.loadInBackground = loadInBg;
			}
			downloadingWWWs.Add (assetBundleName, request);

			return false;
		}

		private static string GetBundleUrlConsideringManifests (string assetBundleName) {
		    if (loadedManifest == null) {
		        Logging.Error("(loadedManifest == null) while requesting bundle " + assetBundleName);
		        return null;
		    }
		    var remoteUrl = GetServerAssetPath(assetBundleName);
			if (embeddedManifest == null)
				return remoteUrl;
			var remoteManifestHash = loadedManifest.GetAssetBundleHash(assetBundleName);
			var embeddedManifestHash = embeddedManifest.GetAssetBundleHash(assetBundleName);
			var localStreamingUrl = GetStreamingAssetsPath(assetBundleName);

			// no local streaming bundle file
			if (!File.Exists(localStreamingUrl.Replace("file://", string.Empty))) 
				return remoteUrl;
			
			// schedule remote one to be redownloaded
			if (remoteManifestHash.ToString() != embeddedManifestHash.ToString())
				return remoteUrl;
			
			// Load local streaming bundle file
			return localStreamingUrl;
		}

		// Set up all the dependencies for an asset bundle.
		// WARNING: we don'tneed to consider run-time variants here.
		// That variants are chosen and used in loadedManifest asset. 
		// All dependencies must be in that file.
		protected static void LoadDependencies (string assetBundleName, bool loadInBg = false)
		{
			if (loadedManifest == null)
			{
				Logging.Error("Please initialize AssetBundleManifest by calling AssetBundleManager.Initialize()");
				return;
			}
			
			// Get dependecies from the AssetBundleManifest object..
			string[] dependencies = loadedManifest.GetAllDependencies(assetBundleName);
			if (dependencies.Length == 0)
				return;

			// bundle name is remapped in AssetBundleManifest asset with respect to active variants names
			for (int i=0;i<dependencies.Length;i++)
				dependencies[i] = RemapVariantName(dependencies[i]);
			
			// Record and load all dependencies.
			AssetBundleManager.dependencies[assetBundleName] = dependencies;
			for (int i = 0; i < dependencies.Length; i++)
				LoadAssetBundleInternal(dependencies[i], false, null, loadInBg);
		}
		
		// UNLOADING
		public static void UnloadAssetBundle (string assetBundleName)
		{
			// cannot be unloaded correctly.
			if (assetBundleName.StartsWith ("decor"))
				return;
			
			UnityEngine.Debug.LogWarning("Unloading " + assetBundleName);
			rootBundles.Remove (assetBundleName);

			UnloadAssetBundleInternal(assetBundleName);
			UnloadDependencies(assetBundleName);
		}
		
		protected static void UnloadDependencies (string assetBundleName)
		{
			string[] dependencies = null;
			if (!AssetBundleManager.dependencies.TryGetValue(assetBundleName, out dependencies))
				return;
			
			// Loop dependencies.
			foreach (var dependency in dependencies) {
				UnloadAssetBundleInternal(dependency);
			}
			
			AssetBundleManager.dependencies.Remove(assetBundleName);
		}
		
		protected static void UnloadAssetBundleInternal (string assetBundleName)
		{
			string error;
			LoadedAssetBundle bundle = GetLoadedAssetBundle (assetBundleName, out error);
			if (bundle == null)
				return;
			
			bundle.RemoveReference ();

			if (!bundle.HasReferences ()) {
				bundle.assetBundle.Unload (false);
				loadedAssetBundles.Remove (assetBundleName);
				Log (ELogType.Info, assetBundleName + " has been unloaded successfully");
			}
			
			return;
		}

		// Update is called once per frame
		void Update ()
		{
			// Collect all the finished WWWs.
			var keysToRemove = new List<string>();
			foreach (var keyValue in downloadingWWWs) {
				CachedRequest www = keyValue.Value;
				
				// Handle network error.
				if (www.error != null && www.retryAttemptsLeft > 0)
				{
					Debug.LogWarning("Error downloading bundle (" + www.url + "): " + www.error + ". Retrying. Attempts left: " + www.retryAttemptsLeft + ", LoadInBackground: " + www.loadInBackground);
					www.Retry();
					continue;
				}
				else if (www.error != null)
				{
					downloadingErrors[keyValue.Key] = string.Format("Failed downloading bundle {0} from {1}: {2}"
						, keyValue.Key, www.url, www.error);
					Debug.LogError("Error downloading bundle " + www.url + ": " + www.error);
					keysToRemove.Add (keyValue.Key);
					continue;
				}
				// Handle background bundles which aren't necessary for game to start
				else if (www.isDone && www.loadInBackground)
				{
					Logging.Trace("Background downloading " + keyValue.Key + " is done at frame " + Time.frameCount);
					keysToRemove.Add (keyValue.Key);
					continue;
				}
				else if (www.isDone) 
				{
					if (www.url.Contains(".scenes.asset") && www.assetBundle != null)
						Debug.LogWarning("Scenes for " + www.url + "\n" + string.Join("\n", www.assetBundle.GetAllScenePaths()));
					var wwwBundle = www.assetBundle;
					if(wwwBundle == null)
					{
						downloadingErrors[keyValue.Key] = string.Format("{0} is not a valid asset bundle.", keyValue.Key);
						keysToRemove.Add(keyValue.Key);
						continue;
					}
					if (wwwBundle.GetAllScenePaths().Length > 0)
						Debug.LogWarning("Loaded bundles with scenes from " + www.url + ":\n" + string.Join("\n", wwwBundle.GetAllScenePaths()));

					Logging.Trace("Downloading " + keyValue.Key + " is done at frame " + Time.frameCount);
					loadedAssetBundles.Add (keyValue.Key, new LoadedAssetBundle(www.assetBundle));
					keysToRemove.Add (keyValue.Key);
					continue;
				}
			}
			
			// Remove the finished WWWs.
			foreach (var key in keysToRemove) {
				var www = downloadingWWWs[key];
				downloadingWWWs.Remove(key);
				www.Dispose(false); // disabling while waiting for results - must free afterwards on
				if (!www.loadInBackground)
					numBundlesDownloaded++;
			}

			// Update all in progress operations
			for (int i=0;i<inProgressOperations.Count;)
			{
				if (!inProgressOperations[i].Update())
				{
					inProgressOperations.RemoveAt(i);
				}
				else // Operation not finished
					i++;
			}
		}
		
		// Load AssetBundle and its dependencies.
		// bundle name must be remapped to account different variants
		internal static AssetBundleLoadBundleOperation LoadBundleAsync (string assetBundleName)
		{
			LoadAssetBundle(assetBundleName);
			var operation = new AssetBundleLoadBundleOperation(assetBundleName);
			inProgressOperations.Add(operation);
			return operation;
		}

		// Load asset from the given assetBundle.
		// bundle name must be remapped to account different variants
		// Reference (if it were) are created in LoadAssetBundle and World.LoadAssetReferenceObject
		internal static T LoadAssetFromBundle<T>(string bundleName, string assetName) where T : UnityEngine.Object
		{
			string error;
			LoadedAssetBundle bundle = GetLoadedAssetBundle(bundleName, out error);
			if (error != null) {
				Logging.Warn("Error loading asset from model bundle: " + error);
				return null;
			}
			if (bundle == null) {
				Logging.Warn("Bundle " + bundleName + " is not yet loaded");
				return null;
			}
			if (bundle.assetBundle == null) {
				Logging.Warn("Asset Bundle " + bundleName + " is not yet loaded");
				return null;
			}

			// Load asset from assetBundle.
			var asset =  bundle.assetBundle.LoadAsset<T> (assetName);
			if (asset == null) {
				Logging.Warn("Asset " + assetName + " loaded from bundle " + bundleName + " is null");
			}
			return asset;
		}

		internal static T[] LoadAllAssetsFromBundle<T>(string bundleName) where T : UnityEngine.Object
		{
			string error;
			LoadedAssetBundle bundle = GetLoadedAssetBundle(bundleName, out error);
			if (error != null || bundle == null) {
				Logging.Error("Error loading asset from model bundle: " + error);
				return null;
			}
			return bundle.assetBundle.LoadAllAssets<T>();
		}

		internal static bool ModelDatabaseContains(string uid)
		{
			string error;
			LoadedAssetBundle bundle = GetLoadedAssetBundle("auto/model.asset", out error);
			if (!string.IsNullOrEmpty(error) || bundle == null) {
				Logging.Warn("No model bundle loaded: " + error);
				return false;
			}
			return bundle.assetBundle.Contains(uid);
		}

		internal static T LoadFromModelDatabase<T>(string name) where T : UnityEngine.Object
		{
			T obj = LoadFromModel<T>(name);
			if (obj == null) {
				// if asset is not found, but contains with Database/UID, resource is found with Database/UID
				obj = LoadFromModel<T>(Constants.Bundles.DatabasePathFor(name));
				if (obj == null)
					Logging.Error("Asset " + name + " not found in model database with or without Database/");
				else
					Logging.Warn("Asset not found in model database, found as Database/" + name);
			} 
			return obj;
		}

		// full path resolution: without Database/
		internal static T LoadFromModel<T>(string name) where T : UnityEngine.Object {
			return LoadAssetFromBundle<T>("auto/model.asset", name);
		}

		internal static IEnumerable<T> LoadAllFromModel<T>() where T: ReferenceInfo
		{
			return LoadAllAssetsFromBundle<T>("auto/model.asset");
		}

		internal static T LoadFromIcons<T>(string spriteName, string textureLocation) where T : UnityEngine.Object {
			// we are not using textureLocation here
			return LoadAssetFromBundle<T>("auto/icons.asset", spriteName);
		}

		internal static T LoadFromAnimations<T>(string name) where T : UnityEngine.Object {
			return LoadAssetFromBundle<T>("auto/animations.asset", name);
		}


		/// <summary>
		/// Starts loading operation for specific asset and also loads all dependent asset bundles.
		/// </summary>
		/// <returns>The asset async operation</returns>
		/// <param name="assetBundleName">Asset bundle name.</param>
		/// <param name="assetName">Asset name.</param>
		public static AssetBundleLoadAssetOperation LoadAssetAsync (string assetBundleName, string assetName, Type type)
		{
			Log (ELogType.Info, "Loading " + assetName + " from " + assetBundleName + " bundle");
			AssetBundleLoadAssetOperation operation = null;
			assetBundleName = RemapVariantName (assetBundleName);
			LoadAssetBundle (assetBundleName);
			operation = new AssetBundleLoadAssetOperationFull (assetBundleName, assetName, type);
			
			inProgressOperations.Add (operation);
			
			return operation;
		}

		// In simple life, location is placed in Assets/Scenes/Locations/<OriginalName>.scenes.asset
		// And no longer needed
		private static AssetBundleLoadOperation LoadLevelAsync (string assetBundleName, string levelName, bool isAdditive = false)
		{
			Log(ELogType.Info, "Loading " + levelName + " from " + assetBundleName + " bundle");
			AssetBundleLoadOperation operation = null;
			assetBundleName = RemapVariantName(assetBundleName);
			
			LoadAssetBundle (assetBundleName);
			operation = new AssetBundleLoadLevelOperation (assetBundleName, levelName, isAdditive);
			
			inProgressOperations.Add (operation);
			
			return operation;
		}

		internal static void UnloadBundleForAssetReference(string name) {
			var bundlename = "auto/info/" + name + ".asset";
			AssetBundleManager.UnloadAssetBundle(bundlename);
		}

		// world-level structures: references have no text to load now. significant memory saving 
		internal static AssetReferenceInfo LoadAssetReferenceObject(string uid)
		{
			if (string.IsNullOrEmpty(uid)) {
				Logging.Warn("Trying to Load AssetReferenceObject with empty uid");
				return null; 
			}

			if (ModelDatabaseContains(uid)) {
				return LoadFromModelDatabase<AssetReferenceInfo>(uid);
			} else {
				return GetCustomAssetInfo(uid);
			}
		}

		public static AssetReferenceInfo GetCustomAssetInfo(string uid) {
			string bundleName;
			if (bundlesForCustomAssetsUids.TryGetValue(uid, out bundleName)) {
				LoadedAssetBundle bundle = null;
				if (loadedAssetBundles.TryGetValue(bundleName, out bundle)) {
					if (bundle.assetBundle == null) {
						Logging.Error("Loaded AssetBundle for " + uid + " is not loaded");
						return null;
					} else {
						// all of us are AssetReferenceInfo
						return bundle.assetBundle.LoadAsset<AssetReferenceInfo>(uid);
					}
				} else {
					Logging.Error("AssetBundle " + bundleName + " for " + uid + " is not yet loaded!");
				}
			} else {
				Logging.Error("Could not find bundle for custom asset " + uid);
			}
			return null;
		}
		public static void UnloadAssetReferenceObject(AssetReferenceInfo info) {
			// sprite texture is not a child to sprite, so we should unload it explicitly
			if (info.asset != null && info.asset is Sprite) {
				Resources.UnloadAsset((info.asset as Sprite).texture);
			}
			// asset bundle for this asset can stay loaded
			Resources.UnloadAsset(info.asset);
			// and we use model info as a simple reference to definitions in model database
			Resources.UnloadAsset(info);
		}

		internal static void UnloadAllBundles() {
			// unload all asset bundles
			foreach (var bundle in loadedAssetBundles) {
				var loadedBundle = bundle.Value;
				if (loadedBundle.assetBundle == null) {
					continue;
				}
				loadedBundle.assetBundle.Unload(true);
			}

			loadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();

			// stop all asybc bundle load operations. Because we need to reset collections
			downloadingWWWs.Clear();
			inProgressOperations.Clear();
			downloadingErrors.Clear();

			ClearTotalProgress ();
		}

		internal static void UnloadLocationBundles (string OriginalName)
		{
			AssetBundleManager.UnloadAssetBundle(Constants.Bundles.ScenesBundlePath(OriginalName));

			AssetBundleManager.UnloadAssetBundle(Constants.Bundles.CustomAssetsBundlePath(OriginalName));
			if (customBundlesInLocations.ContainsKey(OriginalName)) {
				var bundles = customBundlesInLocations[OriginalName];
				if (bundles != null) {
					foreach(var b in bundles) {
						var name = Constants.Bundles.AutobundleFromName(b);
						AssetBundleManager.UnloadAssetBundle(name);
					}
				}
			}
		}

		private static void IncludeInTotalProgress(params string[] bundlesPath) 
		{
			foreach (var path in bundlesPath) {
				bundlesToLoadAndTheirSizes.Add(path, StreamingBundleSizeAt(path));
			}
			
		}

		private static void ClearTotalProgress()
		{
			numBundlesDownloaded = 0;
		}

		public static IEnumerable<string> AllBundlesForLocation(string OriginalName)
		{
			yield return Constants.Bundles.ScenesBundlePath(OriginalName);
			var customAssetsBundle = Constants.Bundles.CustomAssetsBundlePath(OriginalName);
			if (loadedManifest.GetAssetBundleHash(customAssetsBundle).isValid) {
				yield return customAssetsBundle;
			}
			if (customBundlesInLocations.ContainsKey(OriginalName) && customBundlesInLocations[OriginalName] != null) {
				foreach(var customBundleName in customBundlesInLocations[OriginalName]) {
					yield return Constants.Bundles.AutobundleFromName(customBundleName);
				}
			}
		}

		// loads all bundles of a location; loadNext prepares the next location of locations_order in the background
		public static IEnumerator LoadLocationBundles(string OriginalName, bool loadNext)
		{
			var operations = AllBundlesForLocation(OriginalName).Select(b => LoadBundleAsync(b)).ToList();
			foreach (var operation in operations) {
				yield return Scheduler.instance.StartCoroutine(operation);
			}
			if (!loadNext || HasErrors)
				yield break;
			var order = LoadFromModel<LocationLoadingOrder>(Constants.Bundles.LocationsOrder);
			if (order == null)
				yield break;
			var locations = order.orderedLocationUIDs.Select(uid => Model.Get<LocationInfo>(uid)).ToList();
			var index = locations.FindIndex(l => l != null && l.OriginalName == OriginalName);
			if (index >= 0 && index + 1 < locations.Count && locations[index + 1] != null) {
				Scheduler.instance.StartCoroutine(LoadBundlesInBackgroundLater(AllBundlesForLocation(locations[index + 1].OriginalName).ToList()));
			}
		}

		// the model database by uid
		public static class AssetFactory
		{
			public static Dictionary<string, ReferenceInfo> database
			{
				get { return LoadAllFromModel<ReferenceInfo>().ToDictionary(info => info.InstanceUID); }
			}
		}

		// load next location's bundles in the background
		private static IEnumerator LoadBundlesInBackgroundLater(IEnumerable<string> bundles) 
		{
			yield return Scheduler.WaitFor(() => downloadingWWWs.Count == 0); // lots of FPS fall for loading should be prevented
			yield return new WaitForSeconds(5); // prepare bundles in background
			foreach (var bundleName in bundles) {
				LoadAssetBundle(bundleName, true);
			}
		}

		internal static void CreateGamePreferences()
		{
			var pref = AssetBundleManager.LoadAssetFromBundle<GameObject>("auto/gameprefs.asset", "GamePreferences");
			if (pref == null) {
				Logging.Error("GamePreferences was not loaded from bundle auto/gameprefs.asset");
			} else {
				UnityEngine.Object.Instantiate(pref);
			}
		}

		internal static StateMachine.GlobalParameterCollection LoadGlobalParameterCollection() {
			return AssetBundleManager.LoadAssetFromBundle<StateMachine.GlobalParameterCollection>("auto/globalparameters.asset", 
				"GlobalParameterCollection");
		}
		
		public static void DeleteUnusedData() {
			var referedBundles = new HashSet<string>();
			var bundlesToAddDependenciesFrom = new List<string>(rootBundles);
			while (bundlesToAddDependenciesFrom.Count > 0) {
				var rootBundle = bundlesToAddDependenciesFrom[0];
				bundlesToAddDependenciesFrom.RemoveAt(0);
				if (referedBundles.Contains(rootBundle))
					continue;
				referedBundles.Add(rootBundle);

				// Load dependencies.
				bundlesToAddDependenciesFrom.AddRange(loadedManifest.GetAllDependencies(rootBundle));
			}

			var allBundles = loadedManifest.GetAllAssetBundles();
			foreach (var bundleName in allBundles) {
				if (referedBundles.Contains(bundleName))
					continue;

				// check for automatically-loaded model, icons etc, but with location-bundled definitions? do start and end location contain needed classes?
				if (bundleName.ToLower().StartsWith("auto/clasters-all") || bundleName.ToLower().StartsWith("auto/clasters/all")) {
					continue;
				}

				var serverPath = GetServerAssetPath(bundleName);
				CachedRequest.ClearCache(serverPath);
			}
		}

		public override void DestroySingleton()
		{
	        foreach(var request in downloadingWWWs.Values) {
				request.Dispose(false); // dispose instantly
			}
			downloadingWWWs.Clear();
			downloadingErrors.Clear();
			CachedRequest.ResetCache();
		}
	}
}
