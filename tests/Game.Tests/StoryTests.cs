using System;
using System.IO;
using System.Linq;
using StateMachine;
using UnityEngine;
using Xunit;

/// <summary>
/// The story jobs on the booted game: graphs a level designer writes, placed on a LogicBehaviour
/// or taken from a quest of the data, run frame by frame.
/// </summary>
[Collection("Engine")]
public class StoryTests
{
	const string KeyQuest = "8D1716A8-8642-558F-ABA8-B5D673A9CED1.quest", PlankQuest = "D56EA50C-17ED-5421-A18D-D9A8E4BFCD15.quest";
	const string Key = "99E44488-3300-508E-804D-996BE2987399";

	static Boot Started()
	{
		var boot = new Boot();
		boot.Start();
		Assert.True(boot.Run(() => Preloader.instance.status == "Loaded." && PlayerController.instance.GetComponent<StateMachineBehaviour>().executingStateMachine != null), "boot did not finish");
		return boot;
	}

	/// <summary>
	/// A LogicBehaviour running the graph of the given states (JSON of the asset format).
	/// </summary>
	static LogicBehaviour Logic(string uid, string states, string parameters = "")
	{
		string file = Path.Combine(Application.persistentDataPath, uid + ".graph");
		File.WriteAllText(file, "{\"g\":{\"$type\":\"StateMachine.StateMachine\",\"parameters\":[" + parameters + "],\"states\":[" + states + "]}}");
		var logic = new GameObject(uid).AddComponent<LogicBehaviour>();
		logic.GetComponent<Reference>().InstanceUID = uid;
		logic.stateMachine = AssetBundle.LoadFromFile(file).LoadAsset<StateMachine.StateMachine>("g");
		return logic;
	}

	static void Frames(int count = 3)
	{
		for (int i = 0; i < count; i++) Engine.Step(0.1f);
	}

	/// <summary>
	/// J34: two quests of the data assigned by a graph: the window shows the last one and its task,
	/// storage keeps both; the key quest's own graph completes it once the key is held, its reward
	/// arrives when the window closes; a restart brings back the quest still active.
	/// </summary>
	[Fact]
	public void QuestsAreAssignedTrackedCompletedAndRestored()
	{
		using (var boot = Started()) {
			Logic("giver", "{\"$type\":\"StateMachine.State\",\"id\":\"give\",\"isDefaultState\":true,\"actions\":["
				+ "{\"$type\":\"StateMachine.Action.Quest.AssignQuest\",\"quest\":{\"value\":\"" + PlankQuest + "\"}},"
				+ "{\"$type\":\"StateMachine.Action.Quest.AssignQuest\",\"quest\":{\"value\":\"" + KeyQuest + "\"}}]}");
			Frames();
			var window = QuestInterface.instance;
			Assert.Equal(PlankQuest + "," + KeyQuest, Storage.GetString("ACTIVE_QUESTS"));
			Assert.Equal(KeyQuest, window.CurrentQuest.InstanceUID);
			Assert.Equal("Find the old key.", window.task.text);
			Assert.Equal("quest.key.task", Storage.GetString(KeyQuest + ".task"));
			Assert.True(GameInterface.instance.btnQuest.activeSelf);

			int money = Count(Model.MONEY_UID);
			Inventory.instance.AddItem<QuestTraffic>(Key);
			Frames();
			Assert.True(window.opened);
			Assert.Equal("The gate is open", window.caption.text);
			Assert.Equal(PlankQuest, Storage.GetString("ACTIVE_QUESTS"));
			Assert.Equal("done.done", Storage.GetString(KeyQuest + ".state"));
			Assert.Equal(money, Count(Model.MONEY_UID));
			window.Close();
			Frames();
			Assert.True(Count(Model.MONEY_UID) > money, "no reward");

			Assert.True(boot.Run(() => Storage.isIdle));
			boot.Start();
			Assert.True(boot.Run(() => Preloader.instance.status == "Loaded."));
			Frames();
			var restored = Assert.Single(QuestManager.instance.GetComponents<QuestBehaviour>());
			Assert.Equal(PlankQuest, restored.quest.InstanceUID);
			Assert.Equal("task", restored.currentState.id);
			Assert.Equal("Make a plank.", QuestInterface.instance.task.text);
		}
	}

	static int Count(string uid)
	{
		return Inventory.instance.GetItem(uid).count;
	}
}
