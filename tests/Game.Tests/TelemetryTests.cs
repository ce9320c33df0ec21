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
		return Boot.Booted(() => Storage.isIdle);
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
	/// Steps frames until the condition holds (at most a minute of wall clock, as Boot.Run: the
	/// server answers in real time).
	/// </summary>
	static void Until(Func<bool> condition)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!condition() && clock.Elapsed.TotalSeconds < 60)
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
	internal static (string name, JObject data)[] Saved(string type)
	{
		var file = Directory.GetFiles(Application.persistentDataPath).Single(f => Path.GetFileName(f).Length == 22);
		return JArray.Parse(File.ReadAllText(file)).Where(m => (string)m["type"] == type).Select(m => m["params"])
			.Select(p => (string.Join(" ", new[] { "st1", "st2", "st3", "n" }.Select(k => (string)p[k])),
				p["data"] == null ? null : JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)p["data"]))))).ToArray();
	}

	/// <summary>
	/// J63: an inventory change, a script's custom event, a level up and a paid purchase each make
	/// their analytics message; with no network the sends fail and the messages stay queued, and
	/// the next session start saves the queue. An event tracked while paused outlasts the resume,
	/// and a scene's loading time counts from its start.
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
			int crystals = Money;
			typeof(BankManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			UnityPurchasing.testPurchasesPaid = true;
			try {
				BankManager.instance.Purchase(0);
				Assert.True(boot.Run(() => Money > crystals));
			} finally {
				UnityPurchasing.testPurchasesPaid = false;
			}
			float end = Time.time + 6;
			boot.Run(() => Time.time > end);
			RemoteStatistic.LoadingSceneStart("glade");
			Frames(3);
			RemoteStatistic.LoadingSceneFinish("glade");
			RemoteStatistic.OnApplicationPause(true);
			RemoteStatistic.LevelUp("start", 3);
			RemoteStatistic.OnApplicationPause(false);
			RemoteStatistic.Init(RemoteBackend.externId);

			var events = Saved("evt");
			Assert.Contains(events, e => e.name == "content level level_3 start");
			Assert.Equal("0", (string)events.First(e => e.name == "technical_metrics loading glade finish").data["time"]);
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

	static string[] Saves()
	{
		Until(() => SaveInterface.instance.buttonClose.gameObject.activeSelf);
		return SaveInterface.instance.items.GetComponentsInChildren<SaveInterfaceItem>().Select(i => i.itemName).ToArray();
	}

	static void SaveAs(int slot, string name)
	{
		PointerInput.Click(SaveInterface.instance.items.GetChild(slot).Find("Save").gameObject);
		PromptInputWindow.instance.messageText.text = name;
		PointerInput.Click(PromptInputWindow.instance.transform.Find("Ok").gameObject);
		Until(() => !SaveInterface.isOpen && Storage.isIdle);
	}

	/// <summary>
	/// J65: the console's save window lists the server's saves; saving stores a named copy of the
	/// player's state, and loading it restores that state and reloads the game.
	/// </summary>
	[Fact]
	public void DebugSaveStoresANamedCopyAndLoadingItRestoresIt()
	{
		using (var boot = Loaded()) {
			int money = Money;
			Logging.instance.OpenSaves();
			Assert.Equal(new[] { SaveInterface.NEW_SAVE_SLOT }, Saves());
			SaveAs(0, "before");
			Inventory.instance.AddItem<CleaningTraffic>(Model.MONEY_UID, 5);
			Until(() => Storage.isIdle);
			Logging.instance.OpenSaves();
			Assert.Equal(new[] { "before", SaveInterface.NEW_SAVE_SLOT }, Saves());
			PointerInput.Click(SaveInterface.instance.items.GetChild(0).Find("Load").gameObject);
			Assert.True(boot.Run(() => Preloader.instance.visible));
			Assert.True(boot.Run(() => !Preloader.instance.visible && Storage.Ready && Inventory.HasInstance));
			Assert.Equal(money, Money);
		}
	}

	/// <summary>
	/// J65 slots: saving over a slot renames it, and "all saves" lists it too.
	/// </summary>
	[Fact]
	public void SavingOverASlotRenamesIt()
	{
		using (var boot = Loaded()) {
			Logging.instance.OpenSaves();
			Saves();
			SaveAs(0, "first");
			Logging.instance.OpenSaves();
			Saves();
			SaveAs(0, "second");
			Logging.instance.OpenSaves();
			Assert.Equal(new[] { "second", SaveInterface.NEW_SAVE_SLOT }, Saves());
			PointerInput.Click(SaveInterface.instance.transform.Find("All").gameObject);
			Assert.Equal(new[] { "second", SaveInterface.NEW_SAVE_SLOT }, Saves());
			PointerInput.Click(SaveInterface.instance.buttonClose.gameObject);
			Assert.False(SaveInterface.isOpen);
		}
	}

	/// <summary>
	/// J66: the trace overlay shows appended lines and a tap hides it; the TraceText action logs
	/// to the console at its level; TraceActions logs an object's saved states; the leak profiler
	/// draws the heap size and the object counts.
	/// </summary>
	[Fact]
	public void TraceOverlayTraceActionsAndLeakProfilerReport()
	{
		using (var boot = Loaded()) {
			Hidden.Trace.Clear();
			Hidden.Trace.Append("door: open");
			Hidden.Trace.Log("key: found");
			Frames(1);
			Assert.Equal(new[] { "\ndoor: open\nkey: found" }, GUI.boxes);
			Hidden.Trace.Tap();
			Frames(1);
			Assert.Empty(GUI.boxes);

			var log = new List<string>();
			Application.LogCallback onLog = (text, trace, type) => log.Add(text);
			Application.logMessageReceived += onLog;
			var traceText = ScriptableObject.CreateInstance<TraceText>();
			traceText.text = ScriptableObject.CreateInstance<StringParameter>();
			traceText.text.Value = "Gate: closed";
			traceText.OnEnter();
			traceText.level = LogLevel.Warn;
			traceText.OnEnter();

			string uid = Guid.NewGuid().ToString();
			var state = ScriptableObject.CreateInstance<SetActive>();
			state.target = ScriptableObject.CreateInstance<ReferenceParameter>();
			state.target.Value = uid;
			state.active = ScriptableObject.CreateInstance<BoolParameter>();
			state.active.Value = true;
			state.OnEnter();
			var door = new GameObject("door");
			door.AddComponent<Reference>().InstanceUID = uid;
			door.AddComponent<TraceActions>();
			new GameObject("profiler").AddComponent<LeakProfiler>();
			Frames(3);
			Application.logMessageReceived -= onLog;
			Assert.Equal(1, log.Count(l => l == "Gate: closed"));
			Assert.Contains("Loaded state: " + typeof(SetActive), log);
			var report = Assert.Single(GUI.boxes).Split('\n');
			Assert.StartsWith("Heap size: ", report[0]);
			Assert.Contains(report, r => r.StartsWith(typeof(GameObject) + ": "));
		}
	}

	/// <summary>
	/// J67: with a system language the game has no texts for, setting the language reloads the
	/// texts in it; it and the log level set on the console are kept for the next start, once the
	/// preferences are written as Unity does on quit.
	/// </summary>
	[Fact]
	public void SetLanguageAndLogLevelAreKeptForTheNextStart()
	{
		using (var boot = Loaded()) {
			Application.systemLanguage = SystemLanguage.Unknown;
			try {
				Model.SetLanguage("ru");
				Assert.Equal("Закрыть", Model.GetText("gui.close"));
				Logging.instance.Open();
				Click("Logging(Clone)/Panel/Controls/LevelUp");
				PlayerPrefs.Save();
				Model.DEFAULT_LANGUAGE = "en";
				Application.SetPaths(Boot.Data, boot.Home);
				boot.Start();
				Assert.True(boot.Loaded());
				Assert.Equal("ru", Model.DEFAULT_LANGUAGE);
				Logging.instance.Open();
				Assert.Equal("Закрыть", GameObject.Find("Logging(Clone)/Panel/Controls/Close/Text").GetComponent<TMPro.TextMeshProUGUI>().text);
				Assert.Equal((int)LogLevel.Error, PlayerPrefs.GetInt("LoggingLevel", -1));
			} finally {
				Application.systemLanguage = SystemLanguage.English;
				Model.DEFAULT_LANGUAGE = "en";
				Model.LoadLanguage();
			}
		}
	}

	/// <summary>
	/// J70: the filters on the game's fields answer which model assets fit them, by type and
	/// scope, in the first scene of the tutorial; an anchor filter takes the objects of the scene
	/// its action names.
	/// </summary>
	[Fact]
	public void ReferenceFiltersPickTheAssetsThatFitAField()
	{
		using (var boot = Loaded()) {
			var all = Reference.GetAllAssets<ReferenceInfo>().ToArray();
			Func<ReferenceInfoFilter, string[]> fit = f => all.Where(f.Validate).Select(a => a.InstanceUID.Substring(0, 8)).OrderBy(u => u).ToArray();
			Func<Type, string, ReferenceInfoFilter> on = (type, field) => type.GetField(field).GetCustomAttribute<ReferenceInfoFilter>();
			Assert.Equal(new[] { "2372F3AD", "F488ACDB" }, fit(on(typeof(ScenePreferences), "defaultRespawn")));
			Assert.Equal(new[] { "B66E69D0" }, fit(on(typeof(CraftEngine), "craftMachineUid")));
			Assert.Equal(new[] { "25680A5C", "264DFE75", "A58A2FD0", "BB67E1AF", "D603AB26" }, fit(on(typeof(SetReturnScene), "scene")));
			var bonuses = fit(on(typeof(Quest), "bonusUID"));
			Assert.Contains("FA5FB45C", bonuses);
			Assert.Contains("690FB369", bonuses);
			Assert.DoesNotContain("7F7155F4", bonuses);

			var returnTo = ScriptableObject.CreateInstance<SetReturnScene>();
			returnTo.scene = ScriptableObject.CreateInstance<ReferenceParameter>();
			returnTo.scene.Value = "D603AB26-5941-5A99-912C-15F1DDE08930";
			var anchors = new AnchorInSceneFilter();
			anchors.SetupTarget(returnTo);
			Assert.Equal(new[] { "90A60AA3", "F77E45D7" }, fit(anchors));
		}
	}

	/// <summary>
	/// J70 names: every label a reference parameter can carry maps to a registered filter that
	/// the utility creates by that name and maps back, and an unconfigured object filter takes
	/// its setup from the action it sits on.
	/// </summary>
	[Fact]
	public void FilterNamesMapToFiltersAndActionsConfigureTheirs()
	{
		var names = ReferenceFilterUtility.GetAllReferenceFilterNames();
		foreach (ReferenceLabel label in Enum.GetValues(typeof(ReferenceLabel))) {
			string name = ReferenceFilterUtility.GetLabelName(label);
			Assert.Contains(name, names);
			Assert.NotNull(ReferenceFilterUtility.CreateFilterByName(name));
			if (name != "GO.Reference")
				Assert.Equal(label, ReferenceFilterUtility.GetLabel(name));
		}
		Assert.Equal("AS.Sprite", ReferenceFilterUtility.CreateFilterByName("AS.Sprite").FilterName);
		var filter = typeof(StatefulAction).GetField("target").GetCustomAttribute<GameObjectFilter>();
		Assert.False(filter.configured);
		filter.SetupTarget(ScriptableObject.CreateInstance<SetActive>());
		Assert.Equal("t:SceneObject l:Stateful", filter.SearchPattern);
	}
}
