using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Boots the game as the host does on an English machine (scene 0 with the Preloader, the data
/// folder, a writable folder), with the server stand-in in-process on a free loopback port that
/// settings.json names, its state in State; the server's settings.json names it too, as the game
/// saves the server's settings over its own at each connection.
/// </summary>
public sealed class Boot : IDisposable
{
	public static readonly string Data = FindData(AppContext.BaseDirectory);
	public readonly string Home = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N"));
	public readonly GameServer.Server Server;
	public string State { get { return Path.Combine(Home, "server"); } }

	public Boot()
	{
		int port = FreePort();
		Server = GameServer.Server.Start(port, Data, State);
		Application.SetPaths(Data, Home);
		Facebook.Unity.FB.storePath = Path.Combine(Home, "facebook.json");
		Application.systemLanguage = SystemLanguage.English;
		string url = "http://127.0.0.1:" + port, settings = "{\"config\":{\"server_ip\":\"" + url + "\",\"address_cdn\":\"" + url + "\"}}";
		Binary.FileWrite(Model.SETTINGS_FILENAME, settings);
		File.WriteAllText(Path.Combine(State, "settings.json"), settings);
	}

	/// <summary>
	/// A loopback port that nothing listens on now.
	/// </summary>
	public static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	/// <summary>
	/// A fresh start on the same install, as a new process: no objects, no storage backend, no
	/// model read, no bundle requests under way.
	/// </summary>
	public void Start()
	{
		Engine.Reset();
		Set(typeof(Storage), "backend", null);
		Config.ResetInstance();
		Model.IsInit = false;
		Model.levels.Clear();
		Model.server_consts.Clear();
		Set(typeof(Model), "_locale", null);
		Set(typeof(Model), "_locale_template", null);
		((System.Collections.IDictionary)typeof(Model).GetField("artikuls", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		Reference.ClearAssetsCache();
		Storage.ResetCache();
		AssetBundles.CachedRequest.ResetCache();
		Application.LoadLevel(0);
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Preloader"));
	}

	/// <summary>
	/// Steps frames until the condition holds (false after 60 s of real time).
	/// </summary>
	public bool Run(Func<bool> until)
	{
		var clock = Stopwatch.StartNew();
		while (!until()) {
			if (clock.Elapsed.TotalSeconds > 60)
				return false;
			Engine.Step(1 / 30f);
		}
		return true;
	}

	/// <summary>
	/// A new install, started and booted until the Preloader has loaded and the extra condition, if
	/// any, holds.
	/// </summary>
	public static Boot Booted(Func<bool> also = null)
	{
		var boot = new Boot();
		boot.Start();
		Assert.True(boot.Loaded(also), "boot did not finish");
		return boot;
	}

	/// <summary>
	/// Steps frames until the Preloader has loaded and the extra condition, if any, holds.
	/// </summary>
	public bool Loaded(Func<bool> also = null)
	{
		return Run(() => Preloader.instance.status == "Loaded." && (also == null || also()));
	}

	public void Dispose()
	{
		Engine.Reset();
		Server.Stop();
	}

	static void Set(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}

	static string FindData(string dir)
	{
		while (!Directory.Exists(Path.Combine(dir, "data", "StreamingAssets")))
			dir = Path.GetDirectoryName(dir);
		return Path.Combine(dir, "data");
	}
}
