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
	const string Key = "99E44488-3300-508E-804D-996BE2987399", Portrait = "B1F169AF-17F7-529E-85F0-0E33AE4546C8";
	const string Respawn = "2372F3AD-3AF4-5C5E-B95D-A98E4A4BAFDD";
	const string Comix = "800DFE75-D25E-5D73-9F80-0F56F33FDB9A", ComixText = "D1502C6A-9E73-5FE3-838E-4BEBEEB684C6";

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
	static LogicBehaviour Logic(string uid, string states, string assets = "")
	{
		string file = Path.Combine(Application.persistentDataPath, uid + ".graph");
		File.WriteAllText(file, "{" + assets + "\"g\":{\"$type\":\"StateMachine.StateMachine\",\"states\":[" + states + "]}}");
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

	/// <summary>
	/// J40: a dialog's first line shows its speaker, portrait and text and locks the HUD; a tap
	/// moves to the next line, the last line shows no Next, and a tap there hides it again.
	/// </summary>
	[Fact]
	public void DialogShowsItsLinesAndHoldsTheHudUntilItEnds()
	{
		using (var boot = Started()) {
			Logic("talk", $$"""
				{ "$type": "StateMachine.State", "id": "hello", "isDefaultState": true,
				  "actions": [ { "$type": "StateMachine.Action.DialogShow", "replica": { "value": "dialog.hello" }, "leftSpeak": true,
				    "titleLeft": { "value": "Lily" }, "spriteLeftUid": "{{Portrait}}" } ],
				  "transitions": [ { "to": "key", "conditions": [ { "$type": "StateMachine.Condition.IsDialogSkipped" } ] } ] },
				{ "$type": "StateMachine.State", "id": "key",
				  "actions": [ { "$type": "StateMachine.Action.DialogUpdate", "replica": { "value": "dialog.key" }, "titleRight": { "value": "Fox" } } ],
				  "transitions": [ { "to": "end", "conditions": [ { "$type": "StateMachine.Condition.IsDialogSkipped" } ] } ] },
				{ "$type": "StateMachine.State", "id": "end", "actions": [ { "$type": "StateMachine.Action.DialogHide" } ] }
				""");
			Frames();
			var dialog = DialogInterface.instance;
			Assert.True(dialog.isActive);
			Assert.Equal("Hello! Welcome to our little town.", dialog.replica.text);
			Assert.Equal("Lily", dialog.nameLeft.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
			Assert.Equal("PortraitLily", dialog.imageLeft.GetComponentInChildren<UnityEngine.UI.Image>().sprite.name);
			Assert.False(GameInterface.instance.visible);
			Assert.True(dialog.next.activeSelf);

			UnityEngine.EventSystems.PointerInput.Click(dialog.gameObject);
			Frames();
			Assert.Equal("Have you seen my key? I lost it by the well.", dialog.replica.text);
			Assert.True(dialog.nameRight.activeSelf);
			Assert.False(dialog.next.activeSelf);

			UnityEngine.EventSystems.PointerInput.Click(dialog.gameObject);
			Frames();
			Assert.False(dialog.isActive);
			Assert.True(GameInterface.instance.visible);
		}
	}

	/// <summary>
	/// J41: two comix frames queue, the first drawn with its two texts and the HUD locked; a tap
	/// draws the queued one, the next hides the strip and the graph goes on.
	/// </summary>
	[Fact]
	public void ComixFramesQueueAndAdvanceOnATap()
	{
		using (var boot = Started()) {
			var strip = Logic("strip", $$"""
				{ "$type": "StateMachine.State", "id": "frames", "isDefaultState": true, "actions": [
				    { "$type": "StateMachine.Action.ShowComix", "spriteUid": "{{Comix}}", "text": { "value": "comix.arrival" }, "textPosUid": "{{ComixText}}" },
				    { "$type": "StateMachine.Action.AddComixText", "text": { "value": "dialog.hello" }, "textPosUid": "{{ComixText}}", "fontSize": 30 },
				    { "$type": "StateMachine.Action.ShowComix", "spriteUid": "{{Portrait}}" } ],
				  "transitions": [ { "to": "last", "conditions": [ { "$type": "StateMachine.Condition.ComixFramesQueued", "comparer": 2, "value": { "value": 0 } } ] } ] },
				{ "$type": "StateMachine.State", "id": "last",
				  "transitions": [ { "to": "done", "conditions": [ { "$type": "StateMachine.Condition.IsComix", "value": { "value": false } } ] } ] },
				{ "$type": "StateMachine.State", "id": "done" }
				""");
			Frames();
			var comix = ComixInterface.instance;
			Assert.Equal(1, comix.framesQueued);
			Assert.Equal("ComixArrival", comix.pict.sprite.name);
			var texts = comix.texts.GetComponentsInChildren<TMPro.TextMeshProUGUI>();
			Assert.Equal(new[] { "Once upon a time a bus stopped at the edge of the town.", "Hello! Welcome to our little town." }, texts.Select(t => t.text));
			Assert.Equal(30, texts[1].fontSize);
			Assert.False(GameInterface.instance.visible);

			UnityEngine.EventSystems.PointerInput.Click(comix.gameObject);
			Frames();
			Assert.Equal("PortraitLily", comix.pict.sprite.name);
			Assert.Empty(comix.texts.GetComponentsInChildren<TMPro.TextMeshProUGUI>());
			Assert.True(comix.isActive);
			Assert.Equal("last", strip.currentState.id);

			UnityEngine.EventSystems.PointerInput.Click(comix.gameObject);
			Frames();
			Assert.False(comix.gameObject.activeSelf);
			Assert.True(GameInterface.instance.visible);
			Assert.Equal("done", strip.currentState.id);
		}
	}

	/// <summary>
	/// J42: a graph begins a cut scene: its copy runs on the "cut_scene" object with the HUD locked
	/// and the skip button shown, creates a person at an anchor who walks to another, shows a
	/// bubble; the skip tap closes it, the person goes, the cut scene ends and the graph goes on.
	/// </summary>
	[Fact]
	public void CutSceneRunsItsGraphWithPersonsAndEndsWhenSkipped()
	{
		using (var boot = Started()) {
			var well = new GameObject("well");
			well.transform.position = new Vector3(6, 0, -2);
			well.AddComponent<Reference>().InstanceUID = "well";
			var scene = Logic("scene", $$"""
				{ "$type": "StateMachine.State", "id": "begin", "isDefaultState": true,
				  "actions": [ { "$type": "StateMachine.Action.CutSceneBegin", "cutScene": { "$type": "StateMachine.StateMachine", "states": [
				    { "$type": "StateMachine.State", "id": "walk", "isDefaultState": true, "actions": [
				        { "$type": "StateMachine.Action.PersonCreate", "personPrefab": "scene.graph/Fox", "personName": { "value": "fox" }, "placeRespawn": { "value": "{{Respawn}}" } },
				        { "$type": "StateMachine.Action.PersonMove", "personName": { "value": "fox" }, "anchorTarget": { "value": "well" } },
				        { "$type": "StateMachine.Action.ShowText", "text": { "value": "dialog.key" }, "animationTime": { "value": 30 } } ],
				      "transitions": [ { "to": "end", "conditions": [ { "$type": "StateMachine.Condition.IsBubbleComplete" } ] } ] },
				    { "$type": "StateMachine.State", "id": "end", "actions": [
				        { "$type": "StateMachine.Action.PersonDestroy", "personName": { "value": "fox" } }, { "$type": "StateMachine.Action.CutSceneEnd" } ] } ] } } ],
				  "transitions": [ { "to": "after", "conditions": [ { "$type": "StateMachine.Condition.IsCutSceneEnd" } ] } ] },
				{ "$type": "StateMachine.State", "id": "after" }
				""", """ "Fox": { "$type": "GameObject", "name": "Fox", "components": [ { "$type": "Transform" }, { "$type": "NavMeshAgent", "speed": 2 } ] }, """);
			Frames(5);
			var cut = GameObject.Find("cut_scene").GetComponent<StateMachineBehaviour>();
			Assert.Equal("walk", cut.currentState.id);
			Assert.False(GameInterface.instance.visible);
			Assert.True(CutSceneSkip.instance.gameObject.activeSelf);
			var fox = GameObject.Find("fox");
			Assert.InRange(fox.transform.position.x, 0.5f, 1.5f);
			var bubble = GameInterface.instance.bubbles.GetComponentInChildren<Bubble>();
			Assert.Equal("Have you seen my key? I lost it by the well.", bubble.text.text);

			UnityEngine.EventSystems.PointerInput.Click(CutSceneSkip.instance.gameObject);
			Frames();
			Assert.Null(GameObject.Find("fox"));
			Assert.Null(GameObject.Find("cut_scene"));
			Assert.Equal("after", scene.currentState.id);
			Assert.True(GameInterface.instance.visible);
			Assert.False(CutSceneSkip.instance.gameObject.activeSelf);
		}
	}

	static int Count(string uid)
	{
		return Inventory.instance.GetItem(uid).count;
	}
}
