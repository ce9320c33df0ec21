using System;
using System.IO;
using System.Reflection;
using StateMachine;
using StateMachine.Action;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Travel and session jobs through the booted game with the server stand-in: the map, locations,
/// the grind bonus, connection loss, reload, new game and game over.
/// </summary>
[Collection("Engine")]
public class TravelTests
{
	const string Forest = "D56EA50C-17ED-5421-A18D-D9A8E4BFCD15", Mountains = "523F967D-6A20-513B-AE44-23C1E037A639";
	const string Tutorial = "8D1716A8-8642-558F-ABA8-B5D673A9CED1";
	const string StartScene = "264DFE75-D467-4729-A5CE-61E161A3F973", YardRespawn = "F77E45D7-2EA9-5F71-A6B7-3B210D1B435C";
	const int Selected = 2, Completed = 3, Bonus = 4;

	static void Reloaded(Boot boot)
	{
		Assert.True(boot.Run(() => Preloader.instance.status != "Loaded.") && boot.Loaded(), "no new boot");
	}

	static void AtRespawn(string scene)
	{
		Assert.Equal(scene, ScenePreferences.CurrentSceneUID);
		Assert.True(PlayerController.instance.gameObject.activeSelf);
		Assert.Equal(Reference.GetObject(ScenePreferences.current.defaultRespawn).transform.position, PlayerController.instance.transform.position);
	}

	static GameObject Find(Component root, string path) { return root.transform.Find(path).gameObject; }

	static GameObject Icon(Boot boot, string name, int state)
	{
		var icon = Find(MapWindow.instance, "Bg/Content/Map/Icons/" + name);
		Engine.Step(0.1f);
		Engine.Step(0.1f);
		Assert.True(boot.Run(() => State(icon) == state), name + " is in state " + State(icon));
		return icon;
	}

	static int State(GameObject icon) { return icon.GetComponent<Animator>().GetInteger("state"); }

	static bool MapHighlighted() { return Find(GameInterface.instance, "Main/BtnMap").GetComponent<Animator>().GetBool("highlight"); }

	/// <summary>
	/// The ChangeLocation action with skipMap, until the player stands in the location.
	/// </summary>
	static void GoTo(Boot boot, string location)
	{
		Action<StateMachine.Action.Character.ChangeLocation>(a => { a.location = Ref(location); a.skipMap = true; });
		Assert.True(boot.Run(() => Storage.locationUID == location && ScenePreferences.CurrentSceneUID == Model.Get<LocationInfo>(location).startSceneUID && !Preloader.instance.visible));
	}

	static T Action<T>(Action<T> setup) where T : StateAction
	{
		var action = ScriptableObject.CreateInstance<T>();
		setup(action);
		action.OnEnter();
		return action;
	}

	static ReferenceParameter Ref(string uid)
	{
		var p = ScriptableObject.CreateInstance<ReferenceParameter>();
		p.Value = uid;
		return p;
	}

	/// <summary>
	/// Presses the icon, lets the seconds pass on the wall clock the game reads, and lets go.
	/// </summary>
	static void Hold(GameObject icon, double seconds)
	{
		PointerInput.Down(icon);
		var start = typeof(TrueTime).GetField("startTime", BindingFlags.Static | BindingFlags.NonPublic);
		start.SetValue(null, ((DateTime)start.GetValue(null)).AddSeconds(-seconds));
		Engine.Step(0.1f);
		PointerInput.Up(icon);
		Engine.Step(0.1f);
	}

	static void Tap()
	{
		Input.SetMouseButton(0, true);
		Engine.Step(0.1f);
		Engine.Step(0.1f);
		Input.SetMouseButton(0, false);
		Engine.Step(0.1f);
	}

	static void DevGui(Boot boot, bool on)
	{
		Binary.FileWrite(Model.SETTINGS_FILENAME, "{\"config\":{\"server_ip\":\"http://127.0.0.1:" + boot.Server.Port + "\",\"dev_gui_enabled\":" + (on ? "true" : "false") + "}}");
		Config.ResetInstance();
	}

	/// <summary>
	/// J13 (and J12 through the ChangeLocation action): a new location opens the map in travel mode,
	/// which cannot be closed; the selected icon takes the player to the asked location's start
	/// scene at its respawn, the path to it shows on the map, and the location is stored for the
	/// next start. Back from the forest the map takes the player to the tutorial asked for, not to
	/// the next icon's location.
	/// </summary>
	[Fact]
	public void MapTravelLoadsTheNextLocationAtItsRespawnAndStoresIt()
	{
		using (var boot = Boot.Booted()) {
			Action<StateMachine.Action.Character.ChangeLocation>(a => a.location = Ref(Forest));
			Assert.True(MapWindow.instance.isOpened);
			Assert.Equal(MapWindowMode.TRAVEL, MapWindow.mode);
			Assert.False(MapWindow.instance.btnClose.activeSelf);
			MapWindow.instance.Close();
			Assert.True(MapWindow.instance.isOpened);
			Assert.False(PlayerController.instance.gameObject.activeSelf);

			var path = Find(MapWindow.instance, "Bg/Content/Map/Paths/Forest").transform;
			PointerInput.Click(Icon(boot, "Forest", Selected));
			Assert.False(path.GetChild(0).gameObject.activeSelf);
			Assert.True(boot.Run(() => !MapWindow.instance.isOpened && Storage.isIdle), "no arrival");
			var forest = Model.Get<LocationInfo>(Forest);
			AtRespawn(forest.startSceneUID);
			Assert.Equal(Forest, Storage.locationUID);
			PointerInput.Click(Find(GameInterface.instance, "Main/BtnMap"));
			Assert.True(boot.Run(() => path.GetChild(0).gameObject.activeSelf && path.GetChild(1).gameObject.activeSelf), "path to the forest not shown");

			boot.Start();
			Assert.True(boot.Loaded());
			Assert.Equal(Forest, Storage.locationUID);
			AtRespawn(forest.startSceneUID);

			Action<StateMachine.Action.Character.ChangeLocation>(a => a.location = Ref(Tutorial));
			PointerInput.Click(Icon(boot, "Mountains", Selected));
			Assert.True(boot.Run(() => !MapWindow.instance.isOpened && Storage.isIdle), "no arrival");
			Assert.Equal(Tutorial, Storage.locationUID);
			AtRespawn(StartScene);
		}
	}

	/// <summary>
	/// J12 and J9: Teleport warps within the scene or loads the anchor's scene of the same location
	/// at the anchor; a reload tears the singletons down and boots again to that place; ChangeLocation
	/// with skipMap goes to the new location through the server without the map.
	/// </summary>
	[Fact]
	public void TeleportAndReloadKeepThePlaceAndSkipMapChangesLocationWithoutTheMap()
	{
		using (var boot = Boot.Booted()) {
			var player = PlayerController.instance;
			player.transform.position = new Vector3(3, 0, 3);
			var here = Action<StateMachine.Action.Character.Teleport>(a => a.anchor = Ref("2372F3AD-3AF4-5C5E-B95D-A98E4A4BAFDD"));
			Assert.True(here.enabled);
			AtRespawn(StartScene);

			var there = Action<StateMachine.Action.Character.Teleport>(a => a.anchor = Ref(YardRespawn));
			Assert.False(there.enabled);
			Assert.True(boot.Run(() => ScenePreferences.CurrentSceneUID == Model.Get<SceneObject>(YardRespawn).SceneUID && !Preloader.instance.visible));
			Assert.False(MapWindow.HasInstance);
			AtRespawn(Model.Get<SceneObject>(YardRespawn).SceneUID);

			var hud = GameInterface.instance;
			Game.Reload();
			Reloaded(boot);
			Assert.True(hud == null && GameInterface.HasInstance && player == null);
			AtRespawn(Model.Get<SceneObject>(YardRespawn).SceneUID);

			GoTo(boot, Forest);
			Assert.False(MapWindow.HasInstance);
			AtRespawn(Model.Get<LocationInfo>(Forest).startSceneUID);
		}
	}

	/// <summary>
	/// J14: a location reached gets its grind bonus; the HUD highlights the map, and on the map
	/// opened from the HUD (closable) its icon collects the bonus from the server into the
	/// inventory and counts down to its next time, which neither a click nor coming back moves. The
	/// tutorial's bonus, which no icon collects, lights nothing.
	/// </summary>
	[Fact]
	public void GrindIconOfTheLocationReachedGivesItsItemsAndShowsItsNextTime()
	{
		using (var boot = Boot.Booted()) {
			uint now = (uint)Storage.timeNow;
			GoTo(boot, Forest);
			Assert.True(boot.Run(MapHighlighted), "map not highlighted");
			PointerInput.Click(Find(GameInterface.instance, "Main/BtnMap"));
			Assert.Equal(MapWindowMode.GRIND, MapWindow.mode);
			Assert.True(MapWindow.instance.btnClose.activeSelf);
			int before = Inventory.instance.GetAllItems().Count;

			var icon = Icon(boot, "Forest", Bonus);
			PointerInput.Click(icon);
			Assert.True(boot.Run(() => State(icon) == Completed), "not collected");
			Engine.Step(0.1f);
			Assert.InRange(Storage.user.grindCollectTime["2"], now + 7200, now + 7260);
			Assert.Matches("^(02:00:00|01:5[0-9]:[0-5][0-9])$", Find(icon.GetComponent<Transform>(), "Time").GetComponent<TMPro.TextMeshProUGUI>().text);
			Assert.Equal(before + 1, Inventory.instance.GetAllItems().Count);

			var next = Storage.user.grindCollectTime["2"];
			PointerInput.Click(icon);
			Assert.True(boot.Run(() => Storage.isIdle));
			Assert.Equal(next, Storage.user.grindCollectTime["2"]);
			Assert.Equal(before + 1, Inventory.instance.GetAllItems().Count);

			PointerInput.Click(Find(MapWindow.instance, "Close"));
			Assert.False(MapWindow.instance.isOpened);
			Assert.False(MapHighlighted());

			GoTo(boot, Tutorial);
			Assert.True(Storage.user.grindCollectTime.ContainsKey("1"));
			Engine.Step(1f);
			Assert.False(MapHighlighted());
			GoTo(boot, Forest);
			Assert.Equal(next, Storage.user.grindCollectTime["2"]);
		}
	}

	/// <summary>
	/// J15: holding a map icon 3 to 4 seconds forces its location (a reload into its start scene),
	/// one in development too, only with dev_gui_enabled; without it, or held longer, nothing
	/// happens. From there a hold on Forest goes back.
	/// </summary>
	[Fact]
	public void HoldingAMapIconForcesItsLocationOnlyWithTheDevFlag()
	{
		using (var boot = Boot.Booted()) {
			DevGui(boot, false);
			PointerInput.Click(Find(GameInterface.instance, "Main/BtnMap"));
			var icon = Icon(boot, "Mountains", 0);
			Hold(icon, 3.5);
			DevGui(boot, true);
			Hold(icon, 5);
			Assert.False(Storage.GetBool("sysForcedLocation", false));
			Assert.True(MapWindow.instance.isOpened);

			foreach (var location in new[] { Mountains, Forest }) {
				Hold(icon, 3.5);
				Assert.True(Storage.GetBool("sysForcedLocation", false));
				Reloaded(boot);
				Assert.Equal(location, Storage.locationUID);
				AtRespawn(Model.Get<LocationInfo>(location).startSceneUID);
				PointerInput.Click(Find(GameInterface.instance, "Main/BtnMap"));
				icon = Find(MapWindow.instance, "Bg/Content/Map/Icons/Forest");
			}
		}
	}

	/// <summary>
	/// J11 and J10: travel to a location in development stores the trip and opens the game-over
	/// window, which nothing closes; after the GameOver action a reload opens it again. Its new game
	/// wipes the stored state and starts at the first scene.
	/// </summary>
	[Fact]
	public void GameOverCannotBeClosedAndItsNewGameWipesTheStateAndStartsAtTheFirstScene()
	{
		using (var boot = Boot.Booted()) {
			Preloader.ChangeLevel(Model.Get<SceneInfo>(2u));
			Assert.True(boot.Run(() => ScenePreferences.CurrentSceneUID != StartScene && !Preloader.instance.visible && Storage.isIdle));
			var pass = Model.Get<LocationInfo>(Mountains).startScene;
			Preloader.ChangeLevel(pass);
			Assert.True(GameOverWindow.instance.isOpened);
			Assert.Equal(pass.InstanceUID, Storage.GetString("Teleport.Scene", ""));
			Assert.NotEqual(Mountains, Storage.locationUID);
			Assert.False(MapWindow.HasInstance);
			GameInterface.instance.CloseAllWindows();
			PointerInput.Click(Find(GameInterface.instance, "DummySpace"));
			Assert.True(GameOverWindow.instance.isOpened);

			Action<StateMachine.Action.GameOver>(a => { a.active = ScriptableObject.CreateInstance<BoolParameter>(); a.active.Value = true; });
			Assert.True(Storage.GetBool("GameOver"));
			Assert.True(boot.Run(() => Storage.isIdle));
			Game.Reload();
			Reloaded(boot);
			Assert.True(boot.Run(() => GameOverWindow.HasInstance && GameOverWindow.instance.isOpened), "not opened again");

			PlayerPrefs.SetInt("seen", 1);
			PointerInput.Click(Find(GameOverWindow.instance, "NewGame"));
			Reloaded(boot);
			Assert.False(Storage.GetBool("GameOver"));
			Assert.False(Storage.HasKey("Teleport.Scene"));
			Assert.False(PlayerPrefs.HasKey("seen"));
			Assert.False(GameOverWindow.HasInstance);
			Assert.False(Preloader.instance.visible);
			AtRespawn(StartScene);
		}
	}

	/// <summary>
	/// J8: with the server gone mid-game the game goes offline and its UI swaps to the offline
	/// variants (support button, energy purchase, map note; travel only gives a message); a reload
	/// then gives the fatal disconnect message, which a tap closes into a reload that finds the
	/// server back.
	/// </summary>
	[Fact]
	public void ServerLostMidGameSwapsToOfflineUiAndTheDisconnectMessageReloadsOnClose()
	{
		using (var boot = Boot.Booted()) {
			boot.Server.Stop();
			Storage.SetInt("steps", 1);
			Assert.True(boot.Run(() => Storage.state == StorageState.OFFLINE));
			Engine.Step(0.1f);
			var hud = GameInterface.instance;
			Assert.False(Find(hud, "Main/BtnSupport").activeSelf);
			PointerInput.Click(Find(hud, "Main/BtnSupportOffline"));
			Assert.True(MessageWindow.instance.isOpened);
			Assert.Equal(Model.GetText("gui.disconnect"), MessageWindow.instance.message.text);
			Tap();
			Assert.True(MessageWindow.instance.isOpened);
			MessageWindow.instance.Close();

			BuyEnergyInterface.instance.Open();
			Engine.Step(0.1f);
			Assert.True(BuyEnergyInterface.instance.disableCover.GetComponent<UnityEngine.UI.Image>().enabled);
			Assert.False(BuyEnergyInterface.instance.buttonBuyForCrystals.interactable);
			BuyEnergyInterface.instance.Close();

			Preloader.ChangeLevel(Model.Get<LocationInfo>(Forest).startScene);
			Engine.Step(0.1f);
			Assert.True(Find(MapWindow.instance, "OfflineNote").activeSelf);
			Assert.False(MapWindow.instance.captionText.gameObject.activeSelf);
			PointerInput.Click(Icon(boot, "Forest", Selected));
			Assert.Equal(Model.GetText("gui.change_location_require_online"), MessageWindow.instance.message.text);
			Assert.NotEqual(Forest, Storage.locationUID);

			Game.Reload();
			Assert.True(boot.Run(() => MessageWindow.HasInstance && MessageWindow.instance.isOpened), "no disconnect message");
			Assert.Equal(StorageState.DISCONNECT, Storage.state);
			Assert.Equal(Model.GetText("gui.disconnect_title"), MessageWindow.instance.header.text);
			Assert.True(Preloader.instance.visible);
			var server = GameServer.Server.Start(boot.Server.Port, Boot.Data, boot.State);
			try {
				Tap();
				Assert.True(boot.Loaded(), "no reload");
				Assert.Equal(StorageState.OK, Storage.state);
				Engine.Step(0.1f);
				Assert.True(Find(GameInterface.instance, "Main/BtnSupport").activeSelf);
				Assert.False(Find(GameInterface.instance, "Main/BtnSupportOffline").activeSelf);
			} finally {
				server.Stop();
			}
		}
	}

	/// <summary>
	/// J8: the energy window's cover and Buy follow the connection: Buy works again in a window
	/// opened after the server is back, and the cover comes back when it goes while the window is open.
	/// </summary>
	[Fact]
	public void EnergyWindowFollowsTheConnectionWhileOpenAndBetweenOpenings()
	{
		using (var boot = Boot.Booted()) {
			var window = BuyEnergyInterface.instance;
			var cover = window.disableCover.GetComponent<UnityEngine.UI.Image>();
			boot.Server.Stop();
			Storage.ForceSync();
			Assert.True(boot.Run(() => Storage.state == StorageState.OFFLINE));
			window.Open();
			Engine.Step(0.1f);
			window.Close();
			var server = GameServer.Server.Start(boot.Server.Port, Boot.Data, boot.State);
			try {
				Assert.True(boot.Run(() => Storage.state == StorageState.OK), "not back online");
				window.Open();
				Engine.Step(0.1f);
				Assert.True(window.buttonBuyForCrystals.interactable && !cover.enabled);
			} finally {
				server.Stop();
			}
			Storage.ForceSync();
			Assert.True(boot.Run(() => Storage.state == StorageState.OFFLINE));
			Engine.Step(0.1f);
			Assert.True(cover.enabled && !window.buttonBuyForCrystals.interactable);
		}
	}

	/// <summary>
	/// J13: a replacement icon that wakes before the icon of the current location has registered
	/// (the first map of a session) still takes over the icon it replaces: it is selected for travel
	/// there, the old one locked.
	/// </summary>
	[Fact]
	public void ReplacementIconWakingFirstTakesOverTheIconItReplaces()
	{
		using (var boot = Boot.Booted()) {
			var type = typeof(MapWindow).Assembly.GetType("MapIconController");
			var source = Find(MapWindow.instance, "Bg/Content/Map/Icons/Forest");
			source.SetActive(false);
			GameObject next = UnityEngine.Object.Instantiate(source), forest = UnityEngine.Object.Instantiate(source);
			source.SetActive(true);
			var map = new GameObject("Map");
			map.SetActive(false);
			next.transform.SetParent(new GameObject("Tiles").transform, false);
			next.transform.parent.SetParent(map.transform, false);
			forest.transform.SetParent(new GameObject("Icons").transform, false);
			forest.transform.parent.SetParent(map.transform, false);
			type.GetField("replaceIcon").SetValue(next.GetComponent(type), forest);
			next.SetActive(true);
			forest.SetActive(true);
			((System.Collections.IDictionary)type.GetField("locationTable", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
			MapWindow.mode = MapWindowMode.TRAVEL;
			map.SetActive(true);
			Assert.True(boot.Run(() => State(next) == Selected), "replacement not selected");
			Assert.Equal(0, State(forest));
		}
	}

	/// <summary>
	/// J8: a server of another version makes the next start say so; a tap opens the store page and
	/// quits.
	/// </summary>
	[Fact]
	public void WrongVersionMessageSendsToTheStoreAndQuits()
	{
		using (var boot = Boot.Booted()) {
			string data = Path.Combine(boot.Home, "newer");
			Directory.CreateDirectory(Path.Combine(data, "StreamingAssets", "auto"));
			string model = File.ReadAllText(Path.Combine(Boot.Data, "StreamingAssets", "auto", "model.asset"));
			File.WriteAllText(Path.Combine(data, "StreamingAssets", "auto", "model.asset"), model.Replace("\"1.0.0\"", "\"2.0.0\""));
			Assert.True(boot.Run(() => Storage.isIdle));
			boot.Server.Stop();
			var server = GameServer.Server.Start(boot.Server.Port, data, boot.State);
			try {
				Game.Reload();
				Assert.True(boot.Run(() => MessageWindow.HasInstance && MessageWindow.instance.isOpened), "no message");
				Assert.Equal(StorageState.WRONG_VERSION, Storage.state);
				Assert.Equal(Model.GetText("gui.wrong_version"), MessageWindow.instance.message.text);
				Tap();
				Assert.StartsWith("itms-apps://itunes.apple.com/app/id", Application.lastOpenedURL);
				Assert.True(Application.quitRequested);
				Assert.False(MessageWindow.instance.isOpened);
			} finally {
				server.Stop();
			}
		}
	}
}
