/*
 * Checks Storage against a RemoteBackend talking to the in-process game server that BackendWorld
 * starts. Its helpers are imported statically, so Start, NewBackend, Ready, Until, Do and Count
 * are called bare. Each test calls Start for a new folder and port, attaches a backend and waits
 * for Ready, then drives Storage and checks counts, states and times. Dispose clears the model's
 * cached texts between tests.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static BackendWorld;

[Collection("Engine")]
public class BackendTests : System.IDisposable
{
	// The model's texts were loaded from this test's bundle: the next one loads its own.
	public void Dispose()
	{
		// The field is found by name through reflection; if it is renamed, GetField returns null
		// and this line throws.
		typeof(global::Model).GetField("_locale", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	[Fact]
	public void CommittedValueAndItemSurviveANewBackend()
	{
		Start();
		var first = NewBackend();
		Ready();
		Assert.True(Storage.IsFirstRun);
		Assert.Equal(StartCrystals, Count(global::Model.MONEY_UID));
		// Two Begins need two Commits: after the first Commit the storage is still busy, and only
		// the second lets it reach idle.
		Storage.Begin();
		Storage.Begin();
		Storage.SetInt("k", 7);
		Storage.SetString("s", "x");
		Storage.AddItem(Wood, 4);
		Storage.Commit();
		for (int i = 0; i < 5; i++) Engine.Step(0.1f);
		Assert.False(Storage.isIdle);
		Storage.Commit();
		Until(() => Storage.isIdle);
		Object.Destroy(first.gameObject);
		// A new backend on the same server must see what the first one committed, since the server
		// keeps its state in StateDir.
		var second = NewBackend();
		Ready();
		Assert.False(Storage.IsFirstRun);
		Assert.Equal(7, Storage.GetInt("k"));
		Assert.Equal("x", Storage.GetString("s"));
		// A missing key returns the default that is passed in, here null.
		Assert.Null(Storage.GetString("missing", null));
		Assert.Equal(4, Count(Wood));
		Assert.Equal(StartCrystals, Count(global::Model.MONEY_UID));

		// NewGame wipes the saved keys and items; the crystals come back as 50 because the level-1
		// start bonus is given again.
		second.StartCoroutine(Storage.NewGame());
		Ready();
		Assert.False(Storage.HasKey("k"));
		Assert.Equal(0, Count(Wood));
		Assert.Equal(StartCrystals, Count(global::Model.MONEY_UID));
	}

	[Fact]
	public void SessionTakesABTestsSettingsAndServerTime()
	{
		Start();
		Directory.CreateDirectory(StateDir);
		// Both files are placed in the server's state folder before the backend connects, so the
		// first session already carries them.
		File.WriteAllText(Path.Combine(StateDir, "settings.json"), "{\"config\":{\"dev_gui_enabled\":true}}");
		File.WriteAllText(Path.Combine(StateDir, "abtests.json"),
			"[{\"id\":7,\"effects\":[{\"type\":1,\"params\":[\"ENERGY_PRICE\",\"\",\"\",\"\"],\"values\":[\"11\",\"12\",\"13\",\"14\"]}]}]");
		NewBackend();
		Ready();
		var test = Storage.userABTests.Single();
		Assert.Equal(7u, test.ab_test_id);
		// The effect's four values belong to the four groups: group 1 gives "11" and group 4 gives
		// "14", so the price is always 10 + group.
		Assert.Equal(10 + (int)test.group, global::Model.SC_ENERGY_PRICE);
		// Config is re-read, because the session saved the server's settings over the local ones.
		Config.ResetInstance();
		Assert.True(Config.DevGuiEnabled);
		Assert.InRange(Storage.timeNow - (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds, -5, 5);

		File.Delete(Path.Combine(StateDir, "settings.json"));
		NewBackend();
		Ready();
		Config.ResetInstance();
		Assert.False(Config.DevGuiEnabled);
	}

	[Fact]
	public void OtherServerVersionIsWrongVersionAndNoServerIsDisconnectUntilReload()
	{
		// The server's model carries CLIENT_APP_VERSION 1.0.0 while the client's carries 9.9.9, so
		// login ends in WRONG_VERSION.
		Start("1.0.0");
		NewBackend();
		Until(() => Storage.isDisconnected);
		Assert.Equal(StorageState.WRONG_VERSION, Storage.state);

		Start(server: false);
		NewBackend();
		Until(() => Storage.isDisconnected);
		Assert.Equal(StorageState.DISCONNECT, Storage.state);
		// A server started on the same Port lets Reload leave DISCONNECT and become Ready.
		var server = GameServer.Server.Start(Port, ServerData, StateDir);
		Storage.Reload();
		Ready();
		server.Stop();
	}

	[Fact]
	public void RequestsGoInOrderAndOfflineTheyAreSimulatedUntilTheServerAnswers()
	{
		var server = Start();
		NewBackend();
		Ready();
		// Not awaited: the save list asked for next must still include slot1, because requests run
		// in the order they were sent.
		Storage.DoRequest(new SRODebugSave("", "slot1"));
		var list = (SROGetSaveList)Do(new SROGetSaveList());
		Assert.True(list.success);
		Assert.Equal(new[] { "slot1" }, list.saves);

		server.Stop();
		var offline = Do(new SROGetSaveList());
		Assert.True(offline.success);
		Assert.Equal(StorageState.OFFLINE, Storage.state);
		Assert.False(Storage.isDisconnected);

		server = GameServer.Server.Start(Port, ServerData, StateDir);
		// Six seconds of game time pass before waiting for the state to return to OK, and the
		// server time must be synced again to within 2 s.
		Engine.Step(6f);
		Until(() => Storage.state == StorageState.OK);
		Assert.InRange(Storage.timeNow - (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds, -2, 2);
		server.Stop();
	}

	[Fact]
	public void AnAnswerCutShortFailsTheRequestAndAPictureWithNoRectBecomesAWholeSprite()
	{
		var cut = new SROGetSaveList();
		// A one-byte answer is too short to parse, so the request reports failure through onDone
		// instead of throwing.
		cut.command.answer = new byte[1];
		bool? success = null;
		cut.onDone = r => success = r.success;
		cut.Run();
		Assert.False(success);

		Start();
		NewBackend();
		Ready();
		// The downloaded file is a JSON config, not image data, and the sprite made from it covers
		// a 1 by 1 rect at the origin.
		var picture = (SRDownloadSprite)Do(new SRDownloadSprite(new System.Uri(Path.Combine(ServerData, "Resources", "config.json")).AbsoluteUri));
		Assert.Equal(new Rect(0, 0, 1, 1), picture.sprite.rect);
	}

	[Fact]
	public void CraftGivesTheRecipeResultAfterItsTimeAndSpeedUpCostsCrystals()
	{
		Start();
		NewBackend();
		Ready();
		var progress = Storage.CraftStart("engine", Recipe);
		Assert.Equal(Recipe, progress.recipe.InstanceUID);
		// Stopping before the recipe's time gives nothing back.
		Assert.Empty(Storage.CraftStop("engine", Recipe));
		// CraftSeconds + 1 = 61 s takes the clock past the recipe's 60 s.
		Engine.Step(CraftSeconds + 1);
		Assert.Equal(Plank, Storage.CraftStop("engine", Recipe).Single().gameItemUID);
		Assert.Equal(1, Count(Plank));

		Storage.CraftStart("engine", Recipe);
		// Speeding up 1000 s must cost exactly Model.SpeedUpPrice(1000) crystals.
		Storage.CraftSpeedUp("engine", Recipe, 1000f);
		Assert.Equal(StartCrystals - global::Model.SpeedUpPrice(1000f), Count(global::Model.MONEY_UID));
		Assert.Single(Storage.CraftStop("engine", Recipe));
		Assert.Equal(2, Count(Plank));
	}

	[Fact]
	public void GiveBonusReturnsAndKeepsTheBonusItems()
	{
		Start();
		NewBackend();
		Ready();
		// WoodBonus is expected to give 3 Wood and 10 exp.
		var bonus = Storage.GiveBonus("logic", "state1", WoodBonus);
		Assert.Equal(3, bonus.items.Single(i => i.gameItemUID == Wood).count);
		Assert.Equal(10, bonus.items.Single(i => i.gameItemUID == global::Model.EXP_UID).count);
		Assert.Equal(3, Count(Wood));
		var levelUp = Storage.LevelUp(PlankBonus);
		Assert.NotNull(levelUp.scenes);
		Assert.NotNull(levelUp.decors);
		Assert.Equal(1, Count(Plank));
	}

	[Fact]
	public void GrindCollectGivesItsBonusThenWaitsItsTime()
	{
		Start();
		NewBackend();
		Ready();
		// Grind id 30 points at bonus id 10, which is WoodBonus, so it gives 3 Wood.
		var grind = (SROCollectGrind)Do(new SROCollectGrind(30));
		Assert.True(grind.success);
		Assert.Equal(3, grind.bonus.items.Single(i => i.gameItemUID == Wood).count);
		// The next collection is collect_time, 3600 s, later; a second collection right away
		// fails.
		Assert.InRange(grind.nextCollectionTime - Storage.timeNow, 3590, 3610);
		Assert.False(Do(new SROCollectGrind(30)).success);
	}
}
