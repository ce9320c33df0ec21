using UnityEngine;
using Xunit;

[Collection("Engine")]
public class BootTests
{
	/// <summary>
	/// J1: Preloader reaches the first scene; a second boot on the same server resumes the scene
	/// the first one left in.
	/// </summary>
	[Fact]
	public void BootReachesFirstSceneAndResumesTheSavedOne()
	{
		using (var boot = Boot.Booted()) {
			Assert.True(Storage.Ready);
			Assert.Equal("264DFE75-D467-4729-A5CE-61E161A3F973", ScenePreferences.current.sceneUID);
			var respawn = Reference.GetObject(ScenePreferences.current.defaultRespawn);
			Assert.Equal(respawn.transform.position, PlayerController.instance.transform.position);
			Assert.False(Preloader.instance.visible);
			var controller = PlayerController.instance.GetComponent<StateMachine.StateMachineBehaviour>();
			Assert.True(boot.Run(() => controller.executingStateMachine != null), "state machines still paused");
			var hud = GameInterface.instance;
			Assert.True(boot.Run(() => hud.money.GetComponentInChildren<ProgressBarItemMoney>() != null));
			Assert.Equal(Stored(Model.MONEY_UID), hud.money.GetComponentInChildren<ProgressBarItemMoney>().text.text);
			Assert.Equal(Stored(Model.ENERGY_UID), hud.energy.GetComponentInChildren<ProgressBarItemEnergy>().text.text);

			var yard = Model.Get<SceneInfo>(2u);
			Preloader.ChangeLevel(yard);
			Assert.True(boot.Run(() => ScenePreferences.CurrentSceneUID == yard.InstanceUID && !Preloader.instance.visible && Storage.isIdle));

			boot.Start();
			Assert.True(boot.Loaded(), "second boot did not finish");
			Assert.Equal(yard.InstanceUID, ScenePreferences.current.sceneUID);
			Assert.Equal(Reference.GetObject(ScenePreferences.current.defaultRespawn).transform.position, PlayerController.instance.transform.position);
		}
	}

	/// <summary>
	/// J1 without a server: the bundles cannot be fetched, the disconnect message shows in the
	/// player's language and loading goes no further.
	/// </summary>
	[Fact]
	public void BootWithoutServerShowsTheDisconnectMessageAndStops()
	{
		using (var boot = new Boot()) {
			boot.Server.Stop();
			boot.Start();
			Assert.True(boot.Run(() => MessageWindow.HasInstance && MessageWindow.instance.isOpened), "no message");
			Assert.Equal("No connection to the server. Check your network and try again.", MessageWindow.instance.message.text);
			Assert.Null(ScenePreferences.current);
		}
	}

	/// <summary>
	/// J10 while the server refuses logins (its bundles still come): the new game's loading ends at
	/// the disconnect message.
	/// </summary>
	[Fact]
	public void NewGameWhileLoginsFailShowsTheDisconnectMessage()
	{
		using (var boot = Boot.Booted(() => Storage.isIdle)) {
			Binary.FileWrite(Model.SETTINGS_FILENAME, Binary.FileRead(Model.SETTINGS_FILENAME).Replace("\"server_ip\":\"http://127.0.0.1:" + boot.Server.Port, "\"server_ip\":\"http://127.0.0.1:1"));
			Config.ResetInstance();
			Preloader.instance.NewGame();
			Assert.True(boot.Run(() => MessageWindow.HasInstance && MessageWindow.instance.isOpened), "no message");
			Assert.Equal("No connection to the server. Check your network and try again.", MessageWindow.instance.message.text);
		}
	}

	static string Stored(string uid)
	{
		var item = Storage.GetItems().Find(i => i.gameItemUID == uid);
		return (item == null ? 0 : item.count).ToString();
	}
}
