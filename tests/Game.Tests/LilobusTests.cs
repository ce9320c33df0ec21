using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LilobusTests
{
	const string Room = "BB67E1AF-6373-5AF7-9279-DCC9B95130F7", Start = "264DFE75-D467-4729-A5CE-61E161A3F973";
	const string Wood = "393992CA-F09E-571A-A1E4-4761ACAC1D31", Flower = "D460F256-3DEF-58AC-804F-844F784E528D", Plank = "6C5BA90B-36AD-5F7B-9E54-569DDF18ED4E";

	/// <summary>
	/// Boots the game, gives the player the bonuses up to the level (3: the room, both boxes, both
	/// decors) and enters the room through the Lilobus button.
	/// </summary>
	static void EnterRoom(Boot boot, System.Action before = null, int level = 3)
	{
		boot.Start();
		Assert.True(boot.Loaded(), "boot did not finish");
		for (int l = 1; l < level; l++)
			Storage.LevelUp(Model.levels[l].bonusUID);
		before?.Invoke();
		GameInterface.instance.ClickLilobus();
		Assert.True(boot.Run(() => ScenePreferences.CurrentSceneUID == Room && !Preloader.instance.visible), "room not entered");
	}

	static GameObject BoxObject(int serverId)
	{
		return LilobusController.GetLilobusBoxGameObject(Model.Get<BoxArtikulInfo>((uint)serverId).InstanceUID);
	}

	static LilobusBox Box(int serverId)
	{
		return Storage.lilobusBoxes.Find(b => b.box_artikul_id == serverId);
	}

	static LilobusDecor Decor(int serverId)
	{
		return Storage.lilobusDecors.Find(d => d.decor_artikul_id == serverId);
	}

	static int Count(string uid)
	{
		return Inventory.instance.GetItem(uid).count;
	}

	static void Click(GameObject go)
	{
		UnityEngine.EventSystems.PointerInput.Click(go);
		Engine.Step(1 / 30f);
	}

	static Vector3 Screen(Vector3 world)
	{
		var v = CameraSingleton.instance.cam.WorldToViewportPoint(world);
		return new Vector3(v.x * UnityEngine.Screen.width, v.y * UnityEngine.Screen.height, 0);
	}

	/// <summary>
	/// Presses the mouse over a world point, moves it by the given screen offsets one frame each,
	/// and lets go, as the room's input reads it.
	/// </summary>
	static void Drag(Boot boot, Vector3 world, params Vector3[] moves)
	{
		boot.Run(() => !GameInterface.instance.windows.Cast<Transform>().Any(w => w.gameObject.activeSelf));
		Input.mousePosition = Screen(world);
		Input.SetMouseButton(0, true);
		boot.Run(() => Input.GetMouseButton(0));
		Engine.Step(1 / 30f);
		foreach (var m in moves) {
			Input.mousePosition += m;
			Engine.Step(1 / 30f);
		}
		Input.SetMouseButton(0, false);
		boot.Run(() => !Input.GetMouseButton(0));
		Engine.Step(1 / 30f);
	}

	/// <summary>
	/// J36: the button (hidden until the room was once left) enters the room, which shows both
	/// boxes where storage puts them; the exit button returns to the scene the player came from.
	/// </summary>
	[Fact]
	public void LilobusButtonEntersTheRoomWithItsBoxesAndExitReturns()
	{
		using (var boot = new Boot()) {
			EnterRoom(boot, () => Assert.False(GameInterface.instance.btnLilobus.activeSelf));
			Assert.True(boot.Run(() => BoxObject(1) != null && BoxObject(2) != null), "boxes not placed");
			Assert.Equal(new Vector3(-2, 0, 1), BoxObject(1).transform.position);
			Assert.Equal(90, Mathf.RoundToInt(BoxObject(2).transform.rotation.eulerAngles.y));
			Assert.Equal(2, GameInterface.instance.lilobus.GetComponentsInChildren<LilobusDecorTimer>().Length);
			Assert.False(GameInterface.instance.btnLilobus.activeSelf);

			Click(GameInterface.instance.btnLilobusExit);
			Assert.True(boot.Run(() => ScenePreferences.CurrentSceneUID == Start && !Preloader.instance.visible), "not back");
			Assert.False(LilobusInterface.instance.isActive);
			Click(GameInterface.instance.btnLilobus);
			Assert.True(boot.Run(() => ScenePreferences.CurrentSceneUID == Room && BoxObject(1) != null), "not entered again");
		}
	}

	/// <summary>
	/// J36 offline: the button only says that the room needs the server.
	/// </summary>
	[Fact]
	public void LilobusButtonOfflineShowsItsMessageAndStays()
	{
		using (var boot = Boot.Booted()) {
			Storage.LevelUp(Model.levels[1].bonusUID);
			boot.Server.Stop();
			Storage.ForceSync();
			Assert.True(boot.Run(() => Storage.state == StorageState.OFFLINE));
			GameInterface.instance.ClickLilobus();
			Assert.Equal("You need to be online to enter the Lilobus.", MessageWindow.instance.message.text);
			for (int i = 0; i < 30; i++) Engine.Step(0.1f);
			Assert.Equal(Start, ScenePreferences.CurrentSceneUID);
			Assert.False(Preloader.instance.visible);
		}
	}

	/// <summary>
	/// J37: a dragged box snaps to the grid, a drop on another box is refused, a short tap opens
	/// the context menu whose Rotate turns the box unless it would cross a wall; all of it comes
	/// back after a restart.
	/// </summary>
	[Fact]
	public void DraggedBoxSnapsRefusesCollisionRotatesAndKeepsItsPlace()
	{
		using (var boot = new Boot()) {
			EnterRoom(boot);
			Assert.True(boot.Run(() => BoxObject(1) != null && BoxObject(2) != null && LilobusInterface.instance.isActive));
			var box = Box(1);
			Drag(boot, BoxObject(1).transform.position, new Vector3(20, 0, 0), new Vector3(20, 0, 0));
			Assert.True(box.x > -4 && box.y == 2, "not moved: " + box.x + "," + box.y);
			Assert.Equal(new Vector3(box.x / 2f, 0, box.y / 2f), BoxObject(1).transform.position);
			int x = box.x;
			Drag(boot, BoxObject(1).transform.position, Screen(BoxObject(2).transform.position) - Screen(BoxObject(1).transform.position));
			Assert.Equal(x, box.x);
			Assert.Equal(new Vector3(x / 2f, 0, 1), BoxObject(1).transform.position);

			Drag(boot, BoxObject(1).transform.position);
			Assert.Same(box, LilobusDecorContext.instance.liloBox);
			Click(LilobusDecorContext.instance.btnRotate);
			Assert.Equal(90, box.rotation);
			Assert.Equal(90, Mathf.RoundToInt(BoxObject(1).transform.rotation.eulerAngles.y));
			Drag(boot, new Vector3(0, 0, -2));	// a tap beside the boxes closes the menu
			Drag(boot, BoxObject(2).transform.position, new Vector3(0, 900, 0));
			Assert.Equal(4, Box(2).y);	// held inside the room
			Drag(boot, BoxObject(2).transform.position);
			Assert.Same(Box(2), LilobusDecorContext.instance.liloBox);
			Click(LilobusDecorContext.instance.btnRotate);
			Assert.Equal(90, Box(2).rotation);	// turned it would cross the wall

			Assert.True(boot.Run(() => Storage.isIdle));
			boot.Start();
			Assert.True(boot.Loaded(() => BoxObject(1) != null), "room not back");
			Assert.Equal(new[] { x, 2, 90 }, new[] { Box(1).x, Box(1).y, Box(1).rotation });
			Assert.Equal(new Vector3(x / 2f, 0, 1), BoxObject(1).transform.position);
		}
	}

	/// <summary>
	/// J37: a stored box of another scene, which has no object in this room, is in no one's way.
	/// </summary>
	[Fact]
	public void BoxIsDraggedBesideABoxOfAnotherScene()
	{
		using (var boot = new Boot()) {
			EnterRoom(boot, () => Model.Get<BoxArtikulInfo>(2u).scene_id = 1);
			Assert.True(boot.Run(() => BoxObject(1) != null && LilobusInterface.instance.isActive));
			Drag(boot, BoxObject(1).transform.position, new Vector3(20, 0, 0), new Vector3(20, 0, 0));
			Assert.True(Box(1).x > -4 && BoxObject(2) == null, "not moved: " + Box(1).x);
		}
	}

	/// <summary>
	/// A short tap on the box, then Change in its context menu.
	/// </summary>
	static void OpenCraft(Boot boot, int box)
	{
		Drag(boot, BoxObject(box).transform.position);
		Click(LilobusDecorContext.instance.btnChange);
	}

	/// <summary>
	/// J38: the box's craft window (from the box or its context menu) offers its box type's decor;
	/// Make takes the ingredients and starts the craft, a second craft meanwhile is refused; the
	/// speed-up costs crystals (short of them, the bank opens) and the made decor stands where its
	/// box stood.
	/// </summary>
	[Fact]
	public void DecorIsCraftedOneAtATimeSpedUpAndPlacedInPlaceOfItsBox()
	{
		using (var boot = new Boot()) {
			EnterRoom(boot);
			Assert.True(boot.Run(() => BoxObject(1) != null && BoxObject(2) != null));
			Click(BoxObject(1));	// the player walks up to the box and its graph clicks it
			var window = LilobusCraftInterface.instance;
			Assert.True(boot.Run(() => window.isOpened));
			Assert.Equal("Lamp", window.caption.text);
			Assert.False(window.craftButton.interactable);
			Inventory.instance.AddItem<UntrackableTraffic>(Flower, 3);
			Inventory.instance.AddItem<UntrackableTraffic>(Plank, 1);
			Inventory.instance.AddItem<UntrackableTraffic>(Wood, 2);
			Assert.True(boot.Run(() => window.craftButton.interactable));
			int wood = Count(Wood);
			Click(window.craftButton.gameObject);
			Assert.False(window.isOpened);
			Assert.Equal(LilobusDecorState.CRAFTING, Decor(1).state);
			Assert.Equal(new[] { wood - 2, 2 }, new[] { Count(Wood), Count(Flower) });

			OpenCraft(boot, 2);
			Assert.Equal("Vase", window.caption.text);
			Click(window.craftButton.gameObject);
			Assert.Equal("Something is already being made. Wait until it is done.", MessageWindow.instance.message.text);
			Assert.Equal(LilobusDecorState.OPENED, Decor(2).state);
			Assert.Equal(1, Count(Plank));
			Click(MessageWindow.instance.transform.Find("Ok").gameObject);
			window.Close();

			int money = Count(Model.MONEY_UID);
			var crystals = Model.Get<GameItem>(Model.MONEY_UID);
			Inventory.instance.RemoveItem<UntrackableTraffic>(crystals, money);
			Drag(boot, BoxObject(1).transform.position);
			Click(BoostInterface.instance.btnBoost);
			Assert.True(BankWindow.instance.isOpened);
			Assert.Equal(LilobusDecorState.CRAFTING, Decor(1).state);
			BankWindow.instance.Close();
			Inventory.instance.AddItem<UntrackableTraffic>(crystals, money);
			Drag(boot, BoxObject(1).transform.position);	// closes the context menu the last tap opened
			Drag(boot, BoxObject(1).transform.position);
			Assert.True(BoostInterface.instance.isOpened);
			int price = Model.SpeedUpPrice(BoxObject(1).GetComponent<LilobusCraftEngine>().progress.remainingTime);
			Click(BoostInterface.instance.btnBoost);
			Assert.True(price > 0 && money - price == Count(Model.MONEY_UID), money + " - " + price + " != " + Count(Model.MONEY_UID));
			var engine = BoxObject(1).GetComponent<LilobusCraftEngine>();
			Assert.True(boot.Run(() => engine.progress.complete));
			Drag(boot, BoxObject(1).transform.position);	// closes the context menu the last tap opened
			Drag(boot, BoxObject(1).transform.position);
			Assert.True(boot.Run(() => BoxObject(1) != null && BoxObject(1).GetComponent<LilobusDecorComponent>() != null), "decor not placed");
			Assert.Equal(LilobusDecorState.CRAFTED, Decor(1).state);
			Assert.Equal(new Vector3(-2, 0, 1), BoxObject(1).transform.position);
		}
	}

	/// <summary>
	/// J38: a level 2 player's one box lists the decor that came with it, and nothing throws; a
	/// craft time of a day and an hour reads so; timers rebuilt before the next level's box is
	/// spawned take it too.
	/// </summary>
	[Fact]
	public void LevelTwoBoxListsItsDecor()
	{
		using (var boot = new Boot()) {
			var thrown = new System.Collections.Generic.List<string>();
			Application.LogCallback onLog = (text, trace, type) => { if (type == LogType.Exception) thrown.Add(text); };
			Application.logMessageReceived += onLog;
			EnterRoom(boot, level: 2);
			Assert.True(boot.Run(() => BoxObject(1)?.GetComponent<InteractiveObject>().hasHandler == true), "box not ready");
			Assert.Null(BoxObject(2));
			Model.Get<DecorArtikulInfo>(1u).craft_time = 90000;
			Click(BoxObject(1));
			var window = LilobusCraftInterface.instance;
			Assert.True(boot.Run(() => window.isOpened));
			Engine.Step(1 / 30f);
			Application.logMessageReceived -= onLog;
			Assert.Equal("Lamp", window.recipesContainer.GetComponentInChildren<UnityEngine.UI.Text>().text);
			Assert.Equal("Time: 1d1h0m", window.periodTitle.text);
			Assert.Empty(thrown);

			Storage.LevelUp(Model.levels[2].bonusUID);
			LilobusInterface.instance.UpdateTimers();
			Engine.Step(1 / 30f);
			Assert.Equal(2, GameInterface.instance.lilobus.GetComponentsInChildren<LilobusDecorTimer>().Length);
		}
	}

	/// <summary>
	/// Both decors made earlier, their boxes ready to collect.
	/// </summary>
	static void ReadyDecors()
	{
		foreach (uint id in new uint[] { 1, 2 }) {
			var decor = Model.Get<DecorArtikulInfo>(id);
			Storage.LilobusDecorCraftStart(Model.Get<BoxArtikulInfo>(id), decor);
			Storage.LilobusDecorCraftEnd(decor);
			Storage.UpdateLilobusBox(id, (uint)Storage.timeNow - 1);
		}
	}

	const string CollectGraph = """
		{ "graph": { "$type": "StateMachine.StateMachine", "states": [ { "$type": "StateMachine.State", "name": "collect", "id": "collect",
		  "isDefaultState": true, "actions": [ { "$type": "StateMachine.Action.Lilobus.CollectDecorBonus", "boxArtikul": { "value": "A6C50097-9E5A-5023-8A6C-18A1FAB3A655" } } ] } ] } }
		""";

	/// <summary>
	/// J39: the room shows the made decors; a tap on a ready one and the CollectDecorBonus action
	/// collect its bonus from the server and start its timer; a tap before the time opens the
	/// context menu instead.
	/// </summary>
	[Fact]
	public void ReadyDecorGivesItsBonusOnTapAndByActionThenWaitsItsTime()
	{
		using (var boot = new Boot()) {
			EnterRoom(boot, ReadyDecors);
			Assert.True(boot.Run(() => BoxObject(1)?.GetComponent<LilobusDecorComponent>() != null && BoxObject(2)?.GetComponent<LilobusDecorComponent>() != null), "decors not placed");
			var lamp = BoxObject(1);
			Assert.True(boot.Run(() => lamp.GetComponent<LilobusDecorComponent>().manaEffect.activeSelf));
			int mana = Count(Model.MANA_UID);
			Drag(boot, lamp.transform.position);
			Assert.False(LilobusDecorContext.HasInstance);
			Assert.True(boot.Run(() => Count(Model.MANA_UID) == mana + 5), "lamp bonus not collected");
			Assert.True(Box(1).next_collection_time > Storage.timeNow + 3000);

			string path = System.IO.Path.Combine(boot.Home, "collect");
			System.IO.File.WriteAllText(path, CollectGraph);
			var logic = new GameObject("collect").AddComponent<LogicBehaviour>();
			logic.stateMachine = AssetBundle.LoadFromFile(path).LoadAsset<StateMachine.StateMachine>("graph");
			Assert.True(boot.Run(() => Count(Model.MANA_UID) == mana + 13), "vase bonus not collected");
			Assert.True(Box(2).next_collection_time > Storage.timeNow + 7000);

			Drag(boot, lamp.transform.position);
			Assert.Same(Box(1), LilobusDecorContext.instance.liloBox);
			Assert.Equal(mana + 13, Count(Model.MANA_UID));
			Engine.Step(3100);
			var timer = GameInterface.instance.lilobus.GetComponentsInChildren<LilobusDecorTimer>().First(t => t.isActive);
			Assert.True(boot.Run(() => timer.content.activeSelf && timer.time.text != ""));
		}
	}
}
