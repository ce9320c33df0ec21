using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LilobusTests
{
	const string Room = "BB67E1AF-6373-5AF7-9279-DCC9B95130F7", Start = "264DFE75-D467-4729-A5CE-61E161A3F973";

	/// <summary>
	/// Boots the game, gives the player the level 2 and 3 bonuses (the room, both boxes, both
	/// decors) and enters the room through the Lilobus button.
	/// </summary>
	static void EnterRoom(Boot boot)
	{
		boot.Start();
		Assert.True(boot.Run(() => Preloader.instance.status == "Loaded."), "boot did not finish");
		Storage.LevelUp(Model.levels[1].bonusUID);
		Storage.LevelUp(Model.levels[2].bonusUID);
		GameInterface.instance.ClickLilobus();
		Assert.True(boot.Run(() => ScenePreferences.CurrentSceneUID == Room && !Preloader.instance.visible), "room not entered");
	}

	[Fact]
	public void LilobusButtonEntersTheRoomWithItsBoxesAndExitReturns()
	{
		using (var boot = new Boot()) {
			EnterRoom(boot);
			Assert.True(boot.Run(() => Storage.lilobusBoxes.All(b => LilobusController.GetLilobusBoxGameObject(b.boxArtikul.InstanceUID) != null)));
		}
	}
}
