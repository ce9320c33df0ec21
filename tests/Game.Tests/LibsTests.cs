/*
 * Tests of configuration loading, the tracker's saved message queue, a declined bank purchase and
 * the social request inbox. Each test gets a fresh temporary directory with a bundled
 * Resources/config.json, and the application's paths point at it. Config is reset, so the first
 * Config.instance in a test reads files written within that test. The backend tests start a local
 * server through BackendWorld and stop it before asserting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Kontagent;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LibsTests
{
	readonly string data;

	public LibsTests()
	{
		Engine.Reset();
		var root = Path.Combine(Path.GetTempPath(), "libs-" + Guid.NewGuid().ToString("N"));
		data = Path.Combine(root, "data");
		Directory.CreateDirectory(Path.Combine(data, "Resources"));
		Application.SetPaths(data, root);
		File.WriteAllText(Path.Combine(data, "Resources", "config.json"), "{\"server_ip\":\"http://127.0.0.1:5000\",\"server_base\":\"/game\",\"address_cdn\":\"http://127.0.0.1:5001\",\"dev_gui_enabled\":true}");
		// Without this reset, a Config built by an earlier test would ignore this test's files.
		Config.ResetInstance();
	}

	[Fact]
	public void ConfigReadsResourcesThenSettingsOverride()
	{
		Binary.FileWrite("settings.json", "{\"config\":{\"server_base\":\"/test\",\"dev_gui_enabled\":false}}");
		Assert.Equal("http://127.0.0.1:5000/test", Config.instance.ServerPath);
		Assert.Equal("http://127.0.0.1:5001/test", Config.instance.CDNPath);
		Assert.False(Config.DevGuiEnabled);
	}

	[Fact]
	public void ConfigKeepsBundledValuesWhenSettingsHaveNoConfig()
	{
		// server_base is outside a "config" object here, so the bundled "/game" and
		// dev_gui_enabled true remain.
		Binary.FileWrite("settings.json", "{\"server_base\":\"/test\"}");
		Assert.Equal("http://127.0.0.1:5000/game", Config.instance.ServerPath);
		Assert.True(Config.DevGuiEnabled);
	}

	[Fact]
	public void KontagentQueueIsSavedAcrossSessionsAndKeepsMessagesItCouldNotSend()
	{
		var tracker = new KontagentTracker("key", "user");
		tracker.StartSession();
		tracker.StopSession();
		// The persistent directory holds only PlayerPrefs.json and the tracker's queue file.
		var save = Directory.GetFiles(Application.persistentDataPath).Single(f => !f.EndsWith("PlayerPrefs.json"));
		Func<int> queued = () => JArray.Parse(File.ReadAllText(save)).Count(m => (string)m["type"] == "apa" && (string)m["params"]["s"] == "user");
		Assert.Equal(2, queued());

		tracker = new KontagentTracker("key", "user");
		tracker.StartSession();
		tracker.StopSession();
		// A new tracker for the same user reloads the file, and the count of "apa" messages stays
		// at 2.
		Assert.Equal(2, queued());

		tracker.StartSession();
		for (var i = 0; i < 4; i++)
			Engine.Step(0.02f);
		tracker.StopSession();
		// Steps with a running session leave the queued messages in place.
		Assert.Equal(2, queued());
	}

	[Fact]
	public void BankPurchaseAnsweredUnpaidGrantsNothing()
	{
		var server = BackendWorld.Start();
		BackendWorld.NewBackend();
		BackendWorld.Ready();
		// The constant is set before the BankManager is built.
		global::Model.server_consts["ANDROID_PAYMENT_PARAMS"] = "crystals=12";
		var bank = new BankManager();
		Assert.True(bank.ready);
		var log = new List<string>();
		Application.LogCallback onLog = (text, trace, type) => log.Add(text);
		// Log output is collected across the five steps in which the purchase answer arrives, and
		// the handler is removed before asserting.
		Application.logMessageReceived += onLog;
		bank.Purchase("crystals");
		for (var i = 0; i < 5; i++)
			Engine.Step(0.1f);
		Application.logMessageReceived -= onLog;
		server.Stop();
		Assert.Contains("Purchase failed: PaymentDeclined", log);
		Assert.Equal(BackendWorld.StartCrystals, BackendWorld.Count(global::Model.MONEY_UID));
	}

	[Fact]
	public void SocialInboxHoldsTheRequestsSentToTheSignedInUser()
	{
		var server = BackendWorld.Start();
		BackendWorld.NewBackend();
		BackendWorld.Ready();
		global::Model.server_consts["LIMIT_ASK_TTL"] = "86400";
		FB.Init();
		FB.localUserId = "friend";
		FB.LogInWithReadPermissions();
		// The request is sent while signed in as "friend" to "player"; signing in as "player" then
		// fetches the inbox holding it.
		FB.AppRequest("wood?", OGActionType.ASKFOR, "", new[] { "player" }, "{\"request\":\"ask\",\"item_id\":\"" + BackendWorld.Wood + "\",\"count\":2}");
		FB.LogOut();
		FB.localUserId = "player";
		var inbox = (SRSAppRequests)BackendWorld.Do(new SRSAppRequests());
		FB.LogOut();
		server.Stop();
		var request = Assert.Single(inbox.requests);
		Assert.Equal("friend", request.fromID);
		Assert.Equal(RequestType.Ask, request.type);
		Assert.Equal(BackendWorld.Wood, request.itemID);
		Assert.Equal(2, request.itemCount);
	}
}
