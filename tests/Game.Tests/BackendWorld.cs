/*
 * Builds a small game world for backend tests: a model bundle serialised from dictionaries, a
 * config naming a loopback server, and a server running in this process. The same model is written
 * twice, into the client's data folder and the server's, and only the server copy can carry a
 * different CLIENT_APP_VERSION. The client's model bundle is put straight into
 * AssetBundleManager's private loaded-bundle table, so no download is needed. Start records
 * StateDir, ServerData and Port in static fields, so tests can restart a server on the same port.
 * Until, Ready and Do step frames with the game clock standing still.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.Json;
using AssetBundles;
using UnityEngine;
using Xunit;

/// <summary>
/// A small model bundle and config in a fresh folder, the engine pointed at it, and the game
/// server stand-in started in this process on a free loopback port.
/// </summary>
public static class BackendWorld
{
	public const string Version = "9.9.9";
	public const string Wood = "B0000000-0000-0000-0000-000000000001", Plank = "B0000000-0000-0000-0000-000000000002";
	public const string WoodBonus = "B0000000-0000-0000-0000-000000000010", PlankBonus = "B0000000-0000-0000-0000-000000000011";
	public const string StartBonus = "B0000000-0000-0000-0000-000000000012", Recipe = "B0000000-0000-0000-0000-000000000020";
	public const string Grind = "B0000000-0000-0000-0000-000000000030";
	public const int StartCrystals = 50, CraftSeconds = 60;

	public static string StateDir, ServerData;
	public static int Port;

	/// <summary>
	/// fields alternate name and value, so they must come in pairs; originalName is simply set to
	/// the uid.
	/// </summary>
	static Dictionary<string, object> Asset(string type, string uid, params object[] fields)
	{
		var a = new Dictionary<string, object> { { "$type", type }, { "instanceUID", uid }, { "originalName", uid } };
		for (int i = 0; i < fields.Length; i += 2) a[(string)fields[i]] = fields[i + 1];
		return a;
	}

	/// <summary>
	/// The version given here is written only as CLIENT_APP_VERSION; everything else in the model
	/// is the same for client and server.
	/// </summary>
	static string Model(string version)
	{
		var items = new[] { global::Model.EXP_UID, global::Model.MONEY_UID, global::Model.ENERGY_UID, global::Model.ENERGYMAX_UID, Wood, Plank };
		// The GUIDs, container, ServerIds and Param1 arrays run in parallel, eleven entries each,
		// so an asset added to one needs an entry in all four.
		var bundle = new Dictionary<string, object> {
			{ "server_consts", new Dictionary<string, object> { { "$type", "ServerConsts" },
				{ "names", new[] { "CLIENT_APP_VERSION", "PL_SPEEDUP_FORMULA", "PL_SPEEDUP_FORMULA_LIMIT", "PL_SPEEDUP_FORMULA_FREE_TIME", "ENERGY_PRICE", "ENERGY_RECOVER_TIME", "ANDROID_PAYMENT_PARAMS" } },
				{ "stringValues", new[] { version, "1,10", "60,3600", "0", "5", "600", "" } } } },
			{ "map_uid_serverid", new Dictionary<string, object> { { "$type", "MapGuid" },
				{ "GUIDs", new[] { items[0], items[1], items[2], items[3], Wood, Plank, WoodBonus, PlankBonus, StartBonus, Recipe, Grind } },
				{ "container", new[] { "itm", "itm", "itm", "itm", "itm", "itm", "bar", "bar", "bar", "rec", "gmt" } },
				{ "ServerIds", new[] { 1, 2, 3, 4, 5, 6, 10, 11, 12, 20, 30 } }, { "Param1", new int[11] } } },
			{ "exp_levels", new Dictionary<string, object> { { "$type", "ExpLevels" }, { "exp", new[] { 0, 100 } }, { "level", new[] { 1, 2 } },
				{ "bonusGUIDs", new[] { StartBonus, "" } }, { "serverBonusArtikulIDs", new[] { 12, 0 } } } },
			{ "locale_en", new Dictionary<string, object> { { "$type", "GameLocale" }, { "lang", "en" }, { "keys", new string[0] }, { "values", new string[0] } } },
			{ WoodBonus, Asset("BonusArtikulInfo", WoodBonus, "_items", new[] { 11, 5, 0, 0, 100000, 3, 1, 0, 0, 0, 100000, 10 }) },
			{ PlankBonus, Asset("BonusArtikulInfo", PlankBonus, "_items", new[] { 11, 6, 0, 0, 100000, 1 }) },
			{ StartBonus, Asset("BonusArtikulInfo", StartBonus, "_items", new[] { 3, 0, 0, 0, 100000, StartCrystals }) },
			{ Grind, Asset("GrindMapItemInfo", Grind, "id", 30, "bonus_artikul_id", 10, "collect_time", 3600) },
			{ Recipe, Asset("RecipeInfo", Recipe, "bonus_artikul_uid", PlankBonus, "craft_seconds", CraftSeconds, "_items_uids", new[] { Wood }, "_items_count", new[] { 2 }) },
		};
		// The item type for each entry of items is taken by index from the inline array, so the
		// two arrays must keep the same order.
		for (int i = 0; i < items.Length; i++) bundle[items[i]] = Asset("GameItem", items[i], "type", new[] { 2, 5, 3, 4, 0, 0 }[i]);
		return JsonSerializer.Serialize(bundle);
	}

	static string WriteData(string dir, string version, int port)
	{
		Directory.CreateDirectory(Path.Combine(dir, "StreamingAssets", "auto"));
		Directory.CreateDirectory(Path.Combine(dir, "Resources"));
		File.WriteAllText(Path.Combine(dir, "StreamingAssets", "auto", "model.asset"), Model(version));
		// server_ip points the client at the loopback port the server will listen on; server_base
		// is left empty.
		File.WriteAllText(Path.Combine(dir, "Resources", "config.json"), "{\"server_ip\":\"http://127.0.0.1:" + port + "\",\"server_base\":\"\"}");
		return dir;
	}

	/// <summary>
	/// Sets everything up; the server answers serverVersion to pre_reg, or there is no server.
	/// </summary>
	public static GameServer.Server Start(string serverVersion = Version, bool server = true)
	{
		// The engine is reset before anything else, so objects and coroutines left by a previous
		// test cannot touch the new world.
		Engine.Reset();
		string root = Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid().ToString("N"));
		int port = Port = Boot.FreePort();
		string data = WriteData(Path.Combine(root, "data"), Version, port);
		Application.SetPaths(data, root);
		Facebook.Unity.FB.storePath = Path.Combine(root, "facebook.json");
		Config.ResetInstance();
		global::Model.IsInit = false;
		global::Model.levels.Clear();
		// A private static table is reached by name; the model bundle is loaded from the file just
		// written and registered under its manifest name.
		var bundles = (IDictionary)typeof(AssetBundleManager).GetField("loadedAssetBundles", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		bundles["auto/model.asset"] = new LoadedAssetBundle(AssetBundle.LoadFromFile(Path.Combine(data, "StreamingAssets", "auto", "model.asset")));
		StateDir = Path.Combine(root, "server");
		ServerData = WriteData(Path.Combine(root, "serverdata"), serverVersion, port);
		// With server false, no server is started and null is returned, but Port and StateDir are
		// still set, so a test can start one later.
		return server ? GameServer.Server.Start(port, ServerData, StateDir) : null;
	}

	public static RemoteBackend NewBackend()
	{
		// Each call makes a new backend object and makes it Storage's backend; an earlier one
		// stays alive until the test destroys it.
		var backend = new GameObject("RemoteBackend").AddComponent<RemoteBackend>();
		Storage.SetBackend(backend);
		return backend;
	}

	/// <summary>
	/// Steps frames (the clock standing still) until the condition holds or 10 s have passed.
	/// </summary>
	public static void Until(Func<bool> condition)
	{
		var watch = Stopwatch.StartNew();
		while (!condition() && watch.ElapsedMilliseconds < 10000) Engine.Step(0f);
		Assert.True(condition());
	}

	/// <summary>
	/// Disconnection also ends the wait, so a failed login fails at once instead of after 10 s.
	/// </summary>
	public static void Ready() { Until(() => Storage.Ready || Storage.isDisconnected); Assert.True(Storage.Ready); }

	public static int Count(string uid)
	{
		var item = Storage.GetItems().Find(i => i.gameItemUID == uid);
		// An item the player has never held counts as 0.
		return item != null ? item.count : 0;
	}

	public static StorageRequest Do(StorageRequest request)
	{
		bool done = false;
		// The callback marks completion; the same request object is returned, so the caller can
		// read its answer fields.
		Storage.DoRequest(request, r => done = true);
		Until(() => done);
		return request;
	}
}
