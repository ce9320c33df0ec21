/*
 * Checks that the asset-bundle start-up, the model read from its bundles and the texts built from
 * it all work, using bundle files written to a temporary folder and served either as files or over
 * HTTP. Cdn writes a manifest and the bundle files under a per-version, per-platform path. Data
 * writes a config that sends the CDN to a URL and points the engine's paths at the folder.
 * InitializeForGame runs the start-up coroutine and steps frames until it ends. The constructor
 * clears the engine, config, model and request cache before each test, since all of them are
 * static and shared by every test in the "Engine" collection.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using AssetBundles;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AssetTests
{
	/// <summary>
	/// These must match the literal GUIDs inside ModelBundle: the first maps to server id 7 in
	/// container "loc", the second to server id 8 in container "itm".
	/// </summary>
	const string LocUid = "A5000000-0000-0000-0000-000000000001", ItemUid = "A5000000-0000-0000-0000-000000000002";

	/// <summary>
	/// Worked values the tests rely on: exp thresholds 0, 100 and 250 make 150 exp level 2. The
	/// third level's serverBonusArtikulIDs entry is 9. The Russian locale has no "gui.basket" key,
	/// so that text falls back to the key itself.
	/// </summary>
	const string ModelBundle = """
	{
	 "map_uid_serverid": {"$type":"MapGuid","GUIDs":["A5000000-0000-0000-0000-000000000001","A5000000-0000-0000-0000-000000000002"],"container":["loc","itm"],"ServerIds":[7,8],"Param1":[0,3]},
	 "exp_levels": {"$type":"ExpLevels","exp":[0,100,250],"level":[1,2,3],"bonusGUIDs":["","",""],"serverBonusArtikulIDs":[0,0,9]},
	 "server_consts": {"$type":"ServerConsts","names":["PL_SPEEDUP_FORMULA","PL_SPEEDUP_FORMULA_LIMIT","PL_SPEEDUP_FORMULA_FREE_TIME","ENERGY_PRICE"],"stringValues":["1,10","60,3600","0","5"]},
	 "locale_en": {"$type":"GameLocale","lang":"en","keys":["gui.apple","gui.basket","gui.apples"],"values":["apple","A basket of #gui.apple;s","You have # apples"]},
	 "locale_ru": {"$type":"GameLocale","lang":"ru","keys":["gui.apple","gui.apples"],"values":["яблоко","У вас # {яблоко|яблока|яблок}"]},
	 "A5000000-0000-0000-0000-000000000001": {"$type":"LocationInfo","instanceUID":"A5000000-0000-0000-0000-000000000001","originalName":"Forest","spriteName":"forest","textureLocation":"icons"}
	}
	""";

	/// <summary>
	/// Runs before every test; without these resets a test would see levels, config or cached
	/// requests left by the previous one, and Model.Init would skip its work once IsInit were true.
	/// </summary>
	public AssetTests()
	{
		Engine.Reset();
		Application.systemLanguage = SystemLanguage.English;
		Config.ResetInstance();
		Model.IsInit = false;
		Model.levels.Clear();
		CachedRequest.ResetCache();
	}

	// The CDN folder under root: the manifest and the six root bundles, the model bundle as given.
	static string Cdn(string root, string model)
	{
		// The client asks for bundles under this path relative to the CDN root; the HTTP test
		// finds its cache under the same relative path.
		string ios = Path.Combine(root, "cdn", "data", "bundles", "1.5.5", "ios");
		Directory.CreateDirectory(Path.Combine(ios, "auto"));
		// The manifest makes model depend on icons, so the location's sprite can resolve. It makes
		// extra depend on missing, which is listed but never written, so its fetch fails. next is
		// used by the background-then-foreground test.
		File.WriteAllText(Path.Combine(ios, "bundles.asset"), """
			{"AssetBundleManifest":{"$type":"AssetBundleManifest","bundles":{"auto/model.asset":{"hash":"1","dependencies":["auto/icons.asset"]},"auto/icons.asset":{"hash":"2"},
			 "auto/animations.asset":{"hash":"3"},"auto/globalparameters.asset":{"hash":"4"},"auto/model-bundles.asset":{"hash":"5"},"auto/gameprefs.asset":{"hash":"6"},
			 "auto/extra.asset":{"hash":"7","dependencies":["auto/missing.asset"]},"auto/missing.asset":{"hash":"8"},"auto/next.asset":{"hash":"9"}}}}
			""");
		// The model text is written exactly as given, so a test can alter it first, as
		// ModelInitWaitsForEveryModelAsset renames a key.
		File.WriteAllText(Path.Combine(ios, "auto", "model.asset"), model);
		File.WriteAllText(Path.Combine(ios, "auto", "icons.asset"), """{"forest":{"$type":"Sprite"}}""");
		File.WriteAllText(Path.Combine(ios, "auto", "animations.asset"), "{}");
		File.WriteAllText(Path.Combine(ios, "auto", "globalparameters.asset"), """{"GlobalParameterCollection":{"$type":"StateMachine.GlobalParameterCollection"}}""");
		// Both model-bundle lists are empty: an empty array and an empty object.
		File.WriteAllText(Path.Combine(ios, "auto", "model-bundles.asset"), """{"Assets/Hidden/CustomAssetsBundles.json":[],"Assets/Hidden/CustomBundlesInLocations.json":{}}""");
		File.WriteAllText(Path.Combine(ios, "auto", "extra.asset"), """{"x":{"$type":"Sprite"}}""");
		File.WriteAllText(Path.Combine(ios, "auto", "next.asset"), """{"x":{"$type":"Sprite"}}""");
		File.WriteAllText(Path.Combine(ios, "auto", "gameprefs.asset"), """{"GamePreferences":{"$type":"GameObject","components":[{"$type":"GamePreferences"}]}}""");
		return new Uri(Path.Combine(root, "cdn")).AbsoluteUri;
	}

	// The engine pointed at root/data, whose config sends the CDN to cdnUrl.
	static void Data(string root, string cdnUrl)
	{
		string data = Path.Combine(root, "data");
		Directory.CreateDirectory(Path.Combine(data, "Resources"));
		// Only the CDN address is set here; server_base is left empty.
		File.WriteAllText(Path.Combine(data, "Resources", "config.json"), "{\"address_cdn\":\"" + cdnUrl + "\",\"server_base\":\"\"}");
		// The second argument is the writable root; downloaded bundles are cached under
		// root/cache.
		Application.SetPaths(data, root);
	}

	// A file CDN beside the data, with the given model bundle.
	static void FileWorld(string model)
	{
		// Each call gets a new temporary folder, so tests never read each other's bundle files.
		string root = Directory.CreateTempSubdirectory("assets-").FullName;
		Data(root, Cdn(root, model));
	}

	// Runs the game's bundle start-up, stepping frames until it ends; the game clock follows the real one, as downloads do.
	static void InitializeForGame()
	{
		// done is set only by Run's callback, once the start-up coroutine has finished.
		bool done = false;
		Scheduler.instance.StartCoroutine(Run(AssetBundleManager.InitializeForGame(), () => done = true));
		var watch = Stopwatch.StartNew();
		// Each step advances the game clock by the real time since the previous step; for example,
		// 0.03 s of wall time becomes Step(0.03). The loop gives up after 10 real seconds, and the
		// asserts then fail the test.
		for (double last = 0, now; !done && (now = watch.Elapsed.TotalSeconds) < 10; last = now)
			Engine.Step((float)(now - last));
		Assert.True(done);
		Assert.Null(AssetBundleManager.ErrorMessages);
	}

	/// <summary>
	/// Yielding a started coroutine makes this one wait until it finishes; only then is then()
	/// called.
	/// </summary>
	static IEnumerator Run(IEnumerator routine, Action then)
	{
		yield return Scheduler.instance.StartCoroutine(routine);
		then();
	}

	[Fact]
	public void BundlesFromAFileCdnGiveTheModelAndGamePreferences()
	{
		FileWorld(ModelBundle);
		InitializeForGame();
		Assert.NotNull(GamePreferences.instance);
		var location = Reference.GetAsset<LocationInfo>(LocUid);
		Assert.Equal("Forest", location.OriginalName);
		Assert.Equal("forest", location.sprite.name);

		Model.Init();
		Assert.True(Model.IsInit);
		Assert.Equal(7u, Model.ServerID(LocUid));
		Assert.Same(location, Model.Get<LocationInfo>(7u));
		// 150 lies between the thresholds 100 and 250, so the level is 2; levels[2] is the third
		// entry, whose bonus id is 9.
		Assert.Equal(2, Model.GetLevelByExp(150));
		Assert.Equal(9u, Model.levels[2].bonusArtikulID);
		Assert.Equal(5, Model.SC_ENERGY_PRICE);
		// The result 6 follows from the PL_SPEEDUP_FORMULA constants in ModelBundle; changing them
		// changes this price.
		Assert.Equal(6, Model.SpeedUpPrice(1830));
	}

	[Fact]
	public void BundlesDownloadedOverHttpAreCachedByVersion()
	{
		string serverRoot = Directory.CreateTempSubdirectory("assets-").FullName;
		Cdn(serverRoot, ModelBundle);
		// The served copy of the bundles is moved into the server root's StreamingAssets folder,
		// so the client can only get them over HTTP.
		Directory.Move(Path.Combine(serverRoot, "cdn", "data", "bundles", "1.5.5", "ios"), Path.Combine(serverRoot, "StreamingAssets"));
		int port = Boot.FreePort();
		var server = GameServer.Server.Start(port, serverRoot, Path.Combine(serverRoot, "state"));
		try
		{
			string root = Directory.CreateTempSubdirectory("assets-").FullName;
			Data(root, "http://127.0.0.1:" + port);
			InitializeForGame();
			// The cached copy mirrors the URL path under cache/DownloadedBundles, and a ".version"
			// file sits beside it.
			string cached = Path.Combine(root, "cache", "DownloadedBundles", "data", "bundles", "1.5.5", "ios", "auto", "model.asset");
			Assert.True(File.Exists(cached));
			Assert.True(File.Exists(cached + ".version"));
			Model.Init();
			Assert.Equal(8u, Model.ServerID(ItemUid));
		}
		finally
		{
			// Stopped in finally, so a failed assertion still frees the port.
			server.Stop();
		}
	}

	// A bundle whose dependency cannot be fetched ends its load with the error; a bundle fetched in
	// the background and then wanted in the foreground is loaded, not dropped.
	[Fact]
	public void ADependencyErrorEndsTheLoadAndAForegroundLoadTakesOverABackgroundOne()
	{
		FileWorld(ModelBundle);
		InitializeForGame();
		var extra = AssetBundleManager.LoadAssetAsync("auto/extra.asset", "x", typeof(Sprite));
		// Up to 30 steps of one game second each; the missing dependency has no file, so its fetch
		// ends in an error that finishes the load.
		for (int i = 0; i < 30 && !extra.IsDone(); i++) Engine.Step(1f);
		Assert.True(extra.IsDone());
		Assert.Contains("auto/missing.asset", AssetBundleManager.ErrorMessages);

		// Reaches a private static method by name, so renaming it or changing its parameters
		// breaks this test only at run time. The true argument starts next.asset in the way the
		// comment above calls the background.
		typeof(AssetBundleManager).GetMethod("LoadAssetBundle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { "auto/next.asset", true });
		var next = AssetBundleManager.LoadAssetAsync("auto/next.asset", "x", typeof(Sprite));
		for (int i = 0; i < 5; i++) Engine.Step(0.1f);
		Assert.NotNull(next.GetAsset<Sprite>());
	}

	// A retried download is done only when its new attempt is; a load that stalls times out.
	[Fact]
	public void ARetriedDownloadWaitsForItsNewAttemptAndAStalledLoadTimesOut()
	{
		FileWorld(ModelBundle);
		int port = Boot.FreePort();
		string url = "http://127.0.0.1:" + port + "/b.asset";
		var request = new CachedRequest(url, new Hash128(1, 0, 0, 0));
		// Nothing listens on the fresh port yet, so the first attempt fails; Until steps frames
		// with the clock still until the error appears.
		BackendWorld.Until(() => request.error != null);
		// From now on connections are taken and never answered.
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		try {
			// After the retry, the old error no longer counts: 0.2 s later the request is still
			// not done.
			request.Retry();
			Engine.Step(0.2f);
			Assert.False(request.isDone);
			var manifest = new CachedRequest(url);
			Engine.Step(1f);
			Assert.Null(manifest.error);
			// No error after 1 s, but the timeout message after a further 200 s, so the timeout
			// lies between those game times.
			Engine.Step(200f);
			Assert.Equal("Request Timed Out", manifest.error);
		} finally {
			listener.Stop();
		}
	}

	// At most three requests download at once, whatever was retried or disposed before.
	[Fact]
	public void DisposedRequestsKeepTheLimitOfThreeDownloads()
	{
		FileWorld(ModelBundle);
		string url = "http://127.0.0.1:" + Boot.FreePort() + "/";
		var retried = new CachedRequest(url + "r", new Hash128(1, 0, 0, 0));
		BackendWorld.Until(() => retried.error != null);
		retried.Retry();
		retried.Dispose();
		// The retried-then-disposed request must not hold a download slot, or fewer than three of
		// these would start.
		var requests = Enumerable.Range(0, 4).Select(i => new CachedRequest(url + i, new Hash128(1, 0, 0, 0))).ToList();
		Assert.NotNull(requests[2].httpRequest);
		// The fourth request waits with no HTTP request of its own.
		Assert.Null(requests[3].httpRequest);
		requests[3].Dispose();
		requests[0].Dispose();
		for (int i = 0; i < 3; i++) Engine.Step(0.1f);
		// Freeing a slot by disposing request 0 must not start request 3, which was disposed while
		// it waited.
		Assert.Null(requests[3].httpRequest);
	}

	[Fact]
	public void BundleNamesDoNotFollowTheDeviceCulture()
	{
		var culture = CultureInfo.CurrentCulture;
		// Under Turkish casing rules, lowering "I" gives a dotless i, so this catches lowercasing
		// that depends on the current culture.
		CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
		try {
			Assert.Equal("auto/island.scenes.asset", Constants.Bundles.ScenesBundlePath("Island"));
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ModelInitWaitsForEveryModelAsset()
	{
		// Renaming the key removes the ExpLevels asset that Model.Init looks for, so
		// initialisation must stay unfinished.
		FileWorld(ModelBundle.Replace("\"exp_levels\"", "\"no_levels\""));
		InitializeForGame();
		Model.Init();
		Assert.False(Model.IsInit);
	}

	[Fact]
	public void TextsFollowTheSystemLanguageWithTemplatesAndRussianPlurals()
	{
		FileWorld(ModelBundle);
		InitializeForGame();
		Model.LoadLanguage();
		// "#gui.apple;" is replaced by the apple text and followed by "s", giving "A basket of
		// apples".
		Assert.Equal("A basket of apples", Model.GetText("gui.basket"));
		Assert.Equal("You have 3 apples", Model.GetText("gui.apples", 3));
		Application.systemLanguage = SystemLanguage.Russian;
		Model.LoadLanguage();
		// The three plural forms are chosen by the count: 21 takes the first, 3 the second and 112
		// the third.
		Assert.Equal("У вас 21 яблоко", Model.GetText("gui.apples", 21));
		Assert.Equal("У вас 3 яблока", Model.GetText("gui.apples", 3));
		Assert.Equal("У вас 112 яблок", Model.GetText("gui.apples", 112));
		Assert.Equal("gui.basket", Model.GetText("gui.basket"));
		// Restored here because other test classes in the collection do not reset the system
		// language in their constructors.
		Application.systemLanguage = SystemLanguage.English;
	}
}
