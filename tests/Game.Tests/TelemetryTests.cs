using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using StateMachine;
using StateMachine.Action.DebugActions;
using StateMachine.Action.Lilobus;
using StateMachine.Action.Upsight;
using StateMachine.Stateful.Action;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Analytics, the remote log and debug console, debug saves, trace, settings and the reference
/// filters, in the booted game.
/// </summary>
[Collection("Engine")]
public class TelemetryTests
{
	static Boot Loaded()
	{
		var boot = new Boot();
		boot.Start();
		Assert.True(boot.Run(() => Preloader.instance.status == "Loaded." && Storage.isIdle), "boot did not finish");
		return boot;
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Step(1 / 30f);
	}

	static void Click(string path)
	{
		PointerInput.Click(GameObject.Find(path));
		Frames(1);
	}

	static void RightClick()
	{
		Input.SetMouseButton(1, true);
		Input.SetMouseButton(1, false);
		Frames(2);
	}

	/// <summary>
	/// Steps frames until the condition holds (at most ten seconds of game time).
	/// </summary>
	static void Until(Func<bool> condition)
	{
		for (int i = 0; i < 300 && !condition(); i++)
			Engine.Step(1 / 30f);
		Assert.True(condition());
	}

	/// <summary>
	/// The remote log as after a quiet while: its queue sent and its ten-second send window (wall
	/// clock, which tests do not wait for) empty.
	/// </summary>
	static void LogQuiet()
	{
		var flags = BindingFlags.NonPublic | BindingFlags.Static;
		((Queue<Dictionary<string, object>>)typeof(Logging).GetField("logQueue", flags).GetValue(null)).Clear();
		Array.Clear((int[])typeof(Logging).GetField("spamCounter", flags).GetValue(null));
	}

	static int Money { get { return Inventory.instance.GetItem(Model.MONEY_UID).count; } }

	static string[] Rows()
	{
		return Logging.instance.messages.GetComponentsInChildren<LoggingMessage>().Select(m => m.text.text).ToArray();
	}

	/// <summary>
	/// The analytics messages of a type in the tracker's save file, as "st1 st2 st3 n" with their
	/// decoded data.
	/// </summary>
	static (string name, JObject data)[] Saved(string type)
	{
		var file = Directory.GetFiles(Application.persistentDataPath).Single(f => Path.GetFileName(f).Length == 22);
		return JArray.Parse(File.ReadAllText(file)).Where(m => (string)m["type"] == type).Select(m => m["params"])
			.Select(p => (string.Join(" ", new[] { "st1", "st2", "st3", "n" }.Select(k => (string)p[k])),
				p["data"] == null ? null : JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)p["data"]))))).ToArray();
	}

	/// <summary>
	/// J63: an inventory change, a script's custom event, a level up and a paid purchase each make
	/// their analytics message; with no network the sends fail and the messages stay queued, and
	/// the next session start saves the queue.
	/// </summary>
	[Fact]
	public void GameEventsMakeAnalyticsMessagesThatStayQueuedWithNoNetwork()
	{
		using (var boot = Loaded()) {
			Inventory.instance.AddItem<CleaningTraffic>(Model.MONEY_UID, 5);
			var track = ScriptableObject.CreateInstance<TrackCustomEvent>();
			track.st1 = "quest"; track.st2 = "tutorial"; track.st3 = "door"; track.n = "open"; track.data = "{\"step\":\"2\"}";
			track.OnEnter();
			RemoteStatistic.LevelUp("start", 2);
			int crystals = Inventory.instance.GetItem(Model.MONEY_UID).count;
			UnityPurchasing.testPurchasesPaid = true;
			try {
				BankManager.instance.Purchase(0);
				Assert.True(boot.Run(() => Inventory.instance.GetItem(Model.MONEY_UID).count > crystals));
			} finally {
				UnityPurchasing.testPurchasesPaid = false;
			}
			float end = Time.time + 6;
			boot.Run(() => Time.time > end);
			RemoteStatistic.Init(RemoteBackend.externId);

			var events = Saved("evt");
			Assert.Contains(events, e => e.name == "inventory currency diamond receive" && (string)e.data["drop_value"] == "5");
			Assert.Equal("2", (string)events.First(e => e.name == "quest tutorial door open").data["step"]);
			Assert.Contains(events, e => e.name == "content level level_2 start");
			Assert.NotEmpty(Saved("mtu"));
			Assert.Equal(2, Saved("apa").Length);
		}
	}

	/// <summary>
	/// J63 offline: while storage is offline an event is saved under the cache's stat folder, then
	/// the replay loop hands it to the tracker and deletes the file.
	/// </summary>
	[Fact]
	public void OfflineEventsAreSavedThenReplayedToTheTracker()
	{
		using (var boot = Loaded()) {
			boot.Server.Stop();
			Storage.DoRequest(new SROGetSaveList(), null);
			Assert.True(boot.Run(() => Storage.state == StorageState.OFFLINE));
			RemoteStatistic.GrindIconOpen("glade");
			string stat = Path.Combine(Application.temporaryCachePath, "stat");
			Assert.Single(Directory.GetFiles(stat, "*.dat"));
			Assert.True(boot.Run(() => Directory.GetFiles(stat, "*.dat").Length == 0));
			RemoteStatistic.Init(RemoteBackend.externId);
			Assert.Contains(Saved("evt"), e => e.name == "content icon glade receive");
		}
	}

	/// <summary>
	/// J63 currency split: crystals received count as bonus, drop or bought by their source, and a
	/// spend draws on bonus first, then drop, then bought, kept as inv.money.track.
	/// </summary>
	[Fact]
	public void CrystalSourcesAreTrackedAndSpentBonusFirst()
	{
		using (var boot = Loaded()) {
			typeof(ItemTraffic).GetField("moneyTracking", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			var inventory = Inventory.instance;
			inventory.AddItem<QuestTraffic>(Model.MONEY_UID, 5);
			inventory.AddItem<CleaningTraffic>(Model.MONEY_UID, 3);
			inventory.AddItem<BuyTraffic>(Model.MONEY_UID, 10);
			Assert.Equal("5,3,10", Storage.GetString("inv.money.track", ""));
			var spend = inventory.RemoveItem<BoostTraffic>(Reference.GetAsset<GameItem>(Model.MONEY_UID), 7);
			Assert.Equal("0,1,10", Storage.GetString("inv.money.track", ""));
			var data = JObject.Parse(spend.Serialize());
			Assert.Equal(new[] { "5", "2", "0" }, new[] { "bonus_value", "drop_value", "buy_value" }.Select(k => (string)data[k]));
		}
	}

	/// <summary>
	/// J64: a log line goes through the remote-log queue to the console; a right click opens it,
	/// and the admin panel's speed, log level and bank buttons work.
	/// </summary>
	[Fact]
	public void RightClickOpensTheConsoleWithTheLogAndItsButtonsWork()
	{
		using (var boot = Loaded()) {
			LogQuiet();
			Debug.Log("Quest: door opened");
			RightClick();
			Assert.Equal(1f, Logging.instance.GetComponent<CanvasGroup>().alpha);
			Until(() => Rows().Any(r => r.EndsWith(") Quest: door opened")));
			Click("Logging(Clone)/Panel/Controls/LevelDown");
			Assert.Equal((int)LogLevel.Info, PlayerPrefs.GetInt("LoggingLevel", -1));
			Logging.Info("Quest: key found");
			Until(() => Rows().Any(r => r.EndsWith(") Quest: key found")));
			Click("Logging(Clone)/Panel/Controls/ChangePanel");
			Click("Logging(Clone)/Panel/Admin/X5");
			Assert.Equal(5f, Time.timeScale);
			Click("Logging(Clone)/Panel/Admin/X5");
			Assert.Equal(1f, Time.timeScale);
			Click("Logging(Clone)/Panel/Admin/OpenBank");
			Assert.True(BankWindow.instance.isOpened);
			Assert.Equal(0f, Logging.instance.GetComponent<CanvasGroup>().alpha);
		}
	}

	/// <summary>
	/// J64 new game and clear cache: the new game wipes the player's state on the server and
	/// reloads; clear cache deletes the server settings and reloads when the console closes.
	/// </summary>
	[Fact]
	public void ConsoleNewGameAndClearCacheReload()
	{
		using (var boot = Loaded()) {
			int start = Money;
			Inventory.instance.AddItem<CleaningTraffic>(Model.MONEY_UID, 5);
			Logging.instance.NewGame();
			Assert.True(boot.Run(() => Preloader.instance.visible));
			Assert.True(boot.Run(() => !Preloader.instance.visible && Storage.Ready && Inventory.HasInstance));
			Assert.Equal(start, Money);

			Logging.instance.ClearCache();
			Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, Model.SETTINGS_FILENAME)));
			Binary.FileWrite(Model.SETTINGS_FILENAME, "{\"config\":{\"server_ip\":\"http://127.0.0.1:" + boot.Server.Port + "\"}}");
			Logging.instance.Close();
			Assert.True(boot.Run(() => Preloader.instance.visible));
			Assert.True(boot.Run(() => !Preloader.instance.visible && Storage.Ready));
		}
	}

	/// <summary>
	/// J64 rules: the fifth tap of a fourth finger opens the console too; without the developer
	/// GUI the panel switch is hidden; a line repeated a sixth time is sent as spam, then dropped.
	/// </summary>
	[Fact]
	public void TouchOpensTheConsoleAdminNeedsDevGuiAndRepeatsBecomeSpam()
	{
		using (var boot = Loaded()) {
			Binary.FileWrite(Model.SETTINGS_FILENAME, Binary.FileRead(Model.SETTINGS_FILENAME).Replace("}}", ",\"dev_gui_enabled\":false}}"));
			Config.ResetInstance();
			var tap = new Touch { phase = TouchPhase.Began, tapCount = 5 };
			Input.SetTouches(new Touch(), new Touch(), new Touch(), tap);
			Frames(1);
			Input.SetTouches();
			Assert.Equal(1f, Logging.instance.GetComponent<CanvasGroup>().alpha);
			Assert.Null(GameObject.Find("Logging(Clone)/Panel/Controls/ChangePanel"));
			LogQuiet();
			string line = "Net: timeout " + Guid.NewGuid();
			for (int i = 0; i < 8; i++)
				Debug.LogWarning(line);
			Until(() => Rows().Any(r => r.EndsWith(") SPAM: " + line)));
			Frames(10);
			Assert.EndsWith(") SPAM: " + line, Rows().Last(r => r.Contains(line)));
			Assert.Equal(2, Rows().Count(r => r.Contains(line)));
		}
	}
}
