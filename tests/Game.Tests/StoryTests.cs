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
	const string Plank = "6C5BA90B-36AD-5F7B-9E54-569DDF18ED4E", Portrait = "B1F169AF-17F7-529E-85F0-0E33AE4546C8";
	const string Respawn = "2372F3AD-3AF4-5C5E-B95D-A98E4A4BAFDD", YardRespawn = "F77E45D7-2EA9-5F71-A6B7-3B210D1B435C";
	const string GateOpen = "BFBBCD1A-7244-5493-9757-CFF03D62C99D";
	const string Town = "0241465E-AB36-51CF-AAE4-9AC9946269AD", Forest = "7CB037BB-F2F6-5C1C-A9FC-BD73DA35E94E";
	const string Comix = "800DFE75-D25E-5D73-9F80-0F56F33FDB9A", ComixText = "D1502C6A-9E73-5FE3-838E-4BEBEEB684C6";

	static Boot Started()
	{
		return Boot.Booted(() => PlayerController.instance.GetComponent<StateMachineBehaviour>().executingStateMachine != null);
	}

	/// <summary>
	/// A LogicBehaviour running the graph of the given states (JSON of the asset format).
	/// </summary>
	static LogicBehaviour Logic(string uid, string states, string assets = "", string parameters = "")
	{
		string file = Path.Combine(Application.persistentDataPath, uid + ".graph");
		File.WriteAllText(file, "{" + assets + "\"g\":{\"$type\":\"StateMachine.StateMachine\",\"parameters\":[" + parameters + "],\"states\":[" + states + "]}}");
		var logic = new GameObject(uid).AddComponent<LogicBehaviour>();
		logic.GetComponent<Reference>().InstanceUID = uid;
		logic.stateMachine = AssetBundle.LoadFromFile(file).LoadAsset<StateMachine.StateMachine>("g");
		return logic;
	}

	/// <summary>
	/// A LogicBehaviour whose one state runs the given actions.
	/// </summary>
	static LogicBehaviour Act(string uid, string actions)
	{
		return Logic(uid, "{\"$type\":\"StateMachine.State\",\"id\":\"act\",\"isDefaultState\":true,\"actions\":[" + actions + "]}");
	}

	static GameObject Anchor(string uid, Vector3 position, Quaternion? rotation = null)
	{
		var anchor = new GameObject(uid);
		anchor.transform.position = position;
		anchor.transform.rotation = rotation ?? Quaternion.identity;
		anchor.AddComponent<Reference>().InstanceUID = uid;
		return anchor;
	}

	static void Click(Component window, string child)
	{
		UnityEngine.EventSystems.PointerInput.Click(window.transform.Find(child).gameObject);
	}

	static void Frames(int count = 3)
	{
		for (int i = 0; i < count; i++) Engine.Step(0.1f);
	}

	/// <summary>
	/// J34: two quests of the data assigned by a graph: the window shows the last one and its task,
	/// storage keeps both; the plank quest's own graph completes it once a plank is held, its reward
	/// arrives when the window closes; a restart brings back the quest still active and the reward
	/// once, also when the game ends with the reward window still open.
	/// </summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void QuestsAreAssignedTrackedCompletedAndRestored(bool closeBeforeRestart)
	{
		using (var boot = Started()) {
			Act("giver", $$"""
				{ "$type": "StateMachine.Action.Quest.AssignQuest", "quest": { "value": "{{PlankQuest}}" } },
				{ "$type": "StateMachine.Action.Quest.AssignQuest", "quest": { "value": "{{KeyQuest}}" } }
				""");
			Frames();
			var window = QuestInterface.instance;
			Assert.Equal(PlankQuest + "," + KeyQuest, Storage.GetString("ACTIVE_QUESTS"));
			Assert.Equal(KeyQuest, window.CurrentQuest.InstanceUID);
			Assert.Equal("Find the old key.", window.task.text);
			Assert.Equal("quest.key.task", Storage.GetString(KeyQuest + ".task"));
			Assert.True(GameInterface.instance.btnQuest.activeSelf);
			Assert.True(GameInterface.instance.questButtonAnimation.GetBool("highlight"));

			int exp = Count(Model.EXP_UID);
			Inventory.instance.AddItem<QuestTraffic>(Plank);
			Frames();
			Assert.True(window.opened);
			Assert.Equal("The bridge is fixed", window.caption.text);
			Assert.Equal(KeyQuest, Storage.GetString("ACTIVE_QUESTS"));
			Assert.Equal("done.done", Storage.GetString(PlankQuest + ".state"));
			Assert.Equal(exp, Count(Model.EXP_UID));
			Assert.True(boot.Run(() => Storage.isIdle));
			if (closeBeforeRestart) {
				window.Close();
				Frames();
				Assert.Equal(exp + 15, Count(Model.EXP_UID));
				Assert.True(boot.Run(() => Storage.isIdle));
			}
			boot.Start();
			Assert.True(boot.Loaded());
			Frames();
			var restored = Assert.Single(QuestManager.instance.GetComponents<QuestBehaviour>());
			Assert.Equal(KeyQuest, restored.quest.InstanceUID);
			Assert.Equal("task", restored.currentState.id);
			Assert.Equal("Find the old key.", QuestInterface.instance.task.text);
			Assert.Equal(exp + 15, Count(Model.EXP_UID));
		}
	}

	/// <summary>
	/// J40: a dialog's first line shows its speaker, portrait and text and locks the HUD; a tap
	/// before the line's delay is lost, a later one moves to the next line, the last line shows no Next, and a tap there hides it again.
	/// </summary>
	[Fact]
	public void DialogShowsItsLinesAndHoldsTheHudUntilItEnds()
	{
		using (var boot = Started()) {
			Logic("talk", $$"""
				{ "$type": "StateMachine.State", "id": "hello", "isDefaultState": true,
				  "actions": [ { "$type": "StateMachine.Action.DialogShow", "replica": { "value": "dialog.hello" }, "leftSpeak": true,
				    "titleLeft": { "value": "Lily" }, "spriteLeftUid": "{{Portrait}}", "delayTime": 500 } ],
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
			Assert.False(dialog.next.activeSelf);
			UnityEngine.EventSystems.PointerInput.Click(dialog.gameObject);
			Frames(5);
			Assert.Equal("Hello! Welcome to our little town.", dialog.replica.text);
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

			// A frame added in the short wait after the last tap is drawn and stays.
			comix.Add(new ComixInfo { spriteUid = Portrait });
			Engine.Step(0.05f);
			UnityEngine.EventSystems.PointerInput.Click(comix.gameObject);
			comix.Add(new ComixInfo { spriteUid = Comix });
			Frames();
			Assert.True(comix.gameObject.activeSelf && comix.isActive);
			Assert.Equal("ComixArrival", comix.pict.sprite.name);
		}
	}

	/// <summary>
	/// J42: a graph begins a cut scene: its copy runs on the "cut_scene" object with the HUD locked,
	/// the skip button shown and floor taps ignored, creates a person at an anchor who walks to another, shows a
	/// bubble; the skip tap closes it, the person goes, the cut scene ends and the graph goes on.
	/// </summary>
	[Fact]
	public void CutSceneRunsItsGraphWithPersonsAndEndsWhenSkipped()
	{
		using (var boot = Started()) {
			Anchor("well", new Vector3(6, 0, -2));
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
			var floor = new GameObject("Floor");
			floor.AddComponent<BoxCollider>().size = new Vector3(30, 0, 30);
			floor.AddComponent<MeshRenderer>();
			floor.AddComponent<FloorController>();
			var player = PlayerController.instance.transform.position;
			UnityEngine.EventSystems.PointerInput.Click(floor, new Vector3(3, 0, 3));
			Frames();
			Assert.Equal(player, PlayerController.instance.transform.position);

			UnityEngine.EventSystems.PointerInput.Click(CutSceneSkip.instance.gameObject);
			Frames();
			Assert.Null(GameObject.Find("fox"));
			Assert.Null(GameObject.Find("cut_scene"));
			Assert.Equal("after", scene.currentState.id);
			Assert.True(GameInterface.instance.visible);
			Assert.False(CutSceneSkip.instance.gameObject.activeSelf);
		}
	}

	/// <summary>
	/// A cut scene begun while another runs replaces it and keeps the skip button.
	/// </summary>
	[Fact]
	public void CutSceneBegunDuringAnotherReplacesItAndKeepsTheSkip()
	{
		using (var boot = Started()) {
			const string Begin = """{ "$type": "StateMachine.Action.CutSceneBegin", "cutScene": { "$type": "StateMachine.StateMachine", "states": [ { "$type": "StateMachine.State", "id": "hold", "isDefaultState": true } ] } }""";
			Act("first", Begin);
			Frames();
			var first = GameObject.Find("cut_scene");
			Act("second", Begin);
			Frames();
			Assert.True(first == null);
			Assert.NotNull(GameObject.Find("cut_scene"));
			Assert.True(CutSceneSkip.instance.gameObject.activeSelf);
			Assert.False(GameInterface.instance.visible);
		}
	}

	/// <summary>
	/// J43: the camera actions: align eases to an anchor's pose, zoom narrows the view, shake runs
	/// for its time, focus turns toward a target in place, reset goes back to following the player.
	/// </summary>
	[Fact]
	public void CameraActionsMoveTheCameraAsNamed()
	{
		using (var boot = Started()) {
			var cam = CameraSingleton.instance;
			var view = Anchor("view", new Vector3(2, 5, -5), Quaternion.Euler(30, 10, 0));
			Act("align", """{ "$type": "StateMachine.Action.CameraAlign", "anchor": { "value": "view" }, "time": { "value": 1 } }""");
			Frames(5);
			Assert.InRange(cam.transform.position.x, 0.1f, 1.9f);
			Frames(8);
			Assert.True((cam.transform.position - view.transform.position).magnitude < 0.01f);
			Assert.True(Quaternion.Angle(cam.transform.rotation, view.transform.rotation) < 0.1f);

			Act("zoom", """{ "$type": "StateMachine.Action.CameraZoom", "zoom": { "value": 2 }, "time": { "value": 0.5 } }""");
			Act("shake", """{ "$type": "StateMachine.Action.CameraShake", "time": { "value": 0.5 } }""");
			Frames(2);
			Assert.True(cam.GetComponent<Animator>().GetBool("Shaking"));
			Frames(6);
			Assert.Equal(15, cam.cam.fieldOfView, 2);
			Assert.False(cam.GetComponent<Animator>().GetBool("Shaking"));

			var well = Anchor("well", new Vector3(-3, 0, 2));
			Act("focus", """{ "$type": "StateMachine.Action.CameraFocus", "character": 2, "customCharacter": { "value": "well" }, "focusTime": { "value": 0.5 } }""");
			Frames(7);
			Assert.True((cam.transform.position - view.transform.position).magnitude < 0.01f);
			Assert.True(Quaternion.Angle(cam.transform.rotation, Quaternion.LookRotation(well.transform.position - cam.transform.position)) < 0.5f);

			Act("reset", """{ "$type": "StateMachine.Action.CameraReset", "time": { "value": 0.5 } }""");
			Frames(20);
			Assert.Equal(30, cam.cam.fieldOfView, 2);
			Assert.Equal(7.3f, cam.transform.position.y, 1);
		}
	}

	/// <summary>
	/// J44: fade in opens the full-screen fade over the HUD, the windows' close-all leaves it, fade
	/// out closes it.
	/// </summary>
	[Fact]
	public void FadeInAndOut()
	{
		using (var boot = Started()) {
			Act("in", """{ "$type": "StateMachine.Action.Fade", "fade": 0 }""");
			Frames();
			var fade = FadeWindow.instance;
			Assert.True(fade.isOpened && fade.gameObject.activeInHierarchy);
			Assert.False(GameInterface.instance.visible);
			GameInterface.instance.CloseAllWindows();
			Assert.True(fade.isOpened);

			Act("out", """{ "$type": "StateMachine.Action.Fade", "fade": 1 }""");
			Frames(12);
			Assert.False(fade.isOpened || fade.gameObject.activeSelf);
			Assert.True(GameInterface.instance.visible);
		}
	}

	/// <summary>
	/// J45: a bubble over the player shows its text for its time, the graph waiting on it; a new
	/// bubble for the same person closes the old one.
	/// </summary>
	[Fact]
	public void SpeechBubbleShowsForItsTime()
	{
		using (var boot = Started()) {
			var talk = Logic("talk", """
				{ "$type": "StateMachine.State", "id": "say", "isDefaultState": true,
				  "actions": [ { "$type": "StateMachine.Action.ShowText", "text": { "value": "dialog.hello" }, "animationTime": { "value": 1 } } ],
				  "transitions": [ { "to": "done", "conditions": [ { "$type": "StateMachine.Condition.IsBubbleComplete" } ] } ] },
				{ "$type": "StateMachine.State", "id": "done" }
				""");
			Frames(6);
			var bubble = GameInterface.instance.bubbles.GetComponentInChildren<Bubble>();
			Assert.Equal("Hello! Welcome to our little town.", bubble.text.text);
			Assert.Same(PlayerController.instance.GetComponent<UIAttachment>(), bubble.attachment);
			Assert.Equal("say", talk.currentState.id);
			Frames(6);
			Assert.Null(GameInterface.instance.bubbles.GetComponentInChildren<Bubble>());
			Assert.Equal("done", talk.currentState.id);

			Act("long", """{ "$type": "StateMachine.Action.ShowText", "text": { "value": "dialog.key" }, "animationTime": { "value": 0 } }""");
			Frames(30);
			bubble = Assert.Single(GameInterface.instance.bubbles.GetComponentsInChildren<Bubble>());
			Act("next", """{ "$type": "StateMachine.Action.ShowText", "text": { "value": "dialog.hello" }, "animationTime": { "value": 5 } }""");
			Frames();
			Assert.Equal("Hello! Welcome to our little town.", Assert.Single(GameInterface.instance.bubbles.GetComponentsInChildren<Bubble>()).text.text);
		}
	}

	/// <summary>
	/// J46: the pointing hand shows over a scene object, a tap on it walks the player there, and it
	/// goes when the graph hides it; the quest hand sits on the quest button and hides on its tap.
	/// </summary>
	[Fact]
	public void PointingHandsPointAtTheirTargetsAndGo()
	{
		using (var boot = Started()) {
			var well = Anchor("well", new Vector3(3, 0, -2));
			Act("show", """{ "$type": "StateMachine.Stateful.Action.PointingHand", "target": { "value": "well" }, "orientation": 2 }""");
			Frames();
			var hand = well.GetComponent<PointingHandHolder>().pointingHand;
			Assert.Same(GameInterface.instance.sceneIcons, hand.transform.parent);
			Assert.True(hand.GetComponent<Animator>().GetBool("visible"));
			Assert.Same(well.GetComponent<UIAttachment>(), hand.GetComponent<AttachedUIElement>().attachment);
			UnityEngine.EventSystems.PointerInput.Click(hand);
			Frames(30);
			Assert.True((PlayerController.instance.transform.position - well.transform.position).magnitude < 1);

			Act("hide", """{ "$type": "StateMachine.Stateful.Action.PointingHand", "target": { "value": "well" }, "orientation": 0 }""");
			Frames();
			Assert.False(hand.GetComponent<Animator>().GetBool("visible"));
			Frames(20);
			Assert.True(hand == null);

			Act("quest", $$"""{ "$type": "StateMachine.Action.Quest.AssignQuest", "quest": { "value": "{{KeyQuest}}" } }, { "$type": "StateMachine.Action.QuestPointingHand" }""");
			Frames();
			var button = GameInterface.instance.questButtonAnimation;
			var questHand = button.GetComponentInChildren<PointingHandForQuest>();
			Assert.True(questHand.GetComponent<Animator>().GetBool("interfaceVisible"));
			UnityEngine.EventSystems.PointerInput.Click(button.gameObject);
			Assert.False(questHand.GetComponent<Animator>().GetBool("visible"));
		}
	}

	const string Ask = """
		{ "$type": "StateMachine.State", "id": "ask", "isDefaultState": true, "transitions": [
		    { "to": "yes", "conditions": [ { "$type": "StateMachine.Condition.PromptMessage", "condition": 0, "caption": { "value": "Gate" }, "message": { "value": "Open the gate?" } } ] },
		    { "to": "no", "conditions": [ { "$type": "StateMachine.Condition.PromptMessage", "condition": 1 } ] } ] },
		{ "$type": "StateMachine.State", "id": "yes" }, { "$type": "StateMachine.State", "id": "no" }
		""";

	/// <summary>
	/// J47: the prompt's yes and its close each take their branch of the graph; the input window
	/// hands its typed text to the caller on Ok.
	/// </summary>
	[Fact]
	public void PromptAnswersChooseTheBranch()
	{
		using (var boot = Started()) {
			var prompt = PromptWindow.instance;
			var yes = Logic("yes", Ask);
			Frames();
			Assert.True(prompt.isOpened);
			Assert.Equal("Gate", prompt.caption);
			Assert.Equal("Open the gate?", prompt.message);
			Assert.Equal("ask", yes.currentState.id);
			Click(prompt, "Ok");
			Frames();
			Assert.Equal("yes", yes.currentState.id);

			Frames(12);
			var no = Logic("no", Ask);
			Frames();
			Assert.True(prompt.isOpened);
			Click(prompt, "Close");
			Frames();
			Assert.Equal("no", no.currentState.id);

			string typed = null;
			PromptInputWindow.Prompt("Name the save", text => typed = text, "Save");
			var input = PromptInputWindow.instance;
			Assert.Equal("Name the save", input.message);
			input.messageText.text = "before the gate";
			Click(input, "Ok");
			Assert.Equal("before the gate", typed);
			Assert.False(input.isOpened);

			// A prompt opened from the accept callback stays open and answers on its own Ok.
			PromptInputWindow.Prompt("Name", text => PromptInputWindow.Prompt("Again", again => typed = again));
			Click(input, "Ok");
			Assert.True(input.isOpened);
			Click(input, "Ok");
			Assert.Equal("Again", typed);
			PromptWindow.Prompt("Sure?", () => PromptWindow.Prompt("Really?", () => typed = "yes"));
			Click(prompt, "Ok");
			Assert.True(prompt.isOpened);
			Click(prompt, "Ok");
			Assert.Equal("yes", typed);
		}
	}

	/// <summary>
	/// J48, J49: a theme fades in on the camera at the music volume and is kept; the next one
	/// crossfades it out; a step plays on the walker's own source. After a restart the kept theme
	/// plays again and a scene object's saved looped sound plays on a pooled source until stopped.
	/// </summary>
	[Fact]
	public void MusicThemeChangesAndIsKeptAndSoundsPlay()
	{
		using (var boot = Started()) {
			Act("town", $$"""{ "$type": "StateMachine.Action.Audio.ChangeTheme", "clip": "{{Town}}", "volume": { "value": 0.5 } }""");
			Frames(25);
			var town = Assert.Single(CameraSingleton.instance.cam.GetComponents<AudioSource>());
			Assert.Equal("ThemeTown", town.clip.name);
			Assert.True(town.isPlaying && town.loop);
			Assert.Equal(0.35f, town.volume, 2);
			Assert.Equal(Town, Storage.GetString("sys.MusicTheme"));

			Act("forest", $$"""{ "$type": "StateMachine.Action.Audio.ChangeTheme", "clip": "{{Forest}}" }""");
			Frames(10);
			Assert.Equal(2, CameraSingleton.instance.cam.GetComponents<AudioSource>().Length);
			Frames(15);
			Assert.Equal("ThemeForest", Assert.Single(CameraSingleton.instance.cam.GetComponents<AudioSource>()).clip.name);

			Act("rain", $$"""{ "$type": "StateMachine.Stateful.Action.Audio.PlayStop", "target": { "value": "well" }, "clip": "{{Town}}", "loop": { "value": true } }""");
			var walker = new GameObject("walker");
			walker.AddComponent<NavMeshAgent>().speed = 2;
			var steps = new GameObject("feet");
			steps.transform.SetParent(walker.transform);
			steps.AddComponent<StepAudioPlayer>().stepClip = GamePreferences.instance.questUpdateSound;
			Frames(1);
			steps.transform.SendMessage("FeetDown", (object)null);
			Assert.True(steps.GetComponent<AudioSource>().isPlaying);

			Assert.True(boot.Run(() => Storage.isIdle));
			boot.Start();
			Assert.True(boot.Loaded());
			var well = Anchor("well", new Vector3(3, 0, 0));
			well.AddComponent<StatefulObject>();
			Frames(25);
			Assert.Equal("ThemeForest", Assert.Single(CameraSingleton.instance.cam.GetComponents<AudioSource>()).clip.name);
			var looped = Assert.Single(AudioManager.instance.GetComponentsInChildren<AudioSource>(), a => a.isPlaying);
			Assert.Equal("ThemeTown", looped.clip.name);
			Assert.Equal(well.transform.position, looped.transform.position);
			Act("dry", """{ "$type": "StateMachine.Stateful.Action.Audio.PlayStop", "target": { "value": "well" }, "action": 1 }""");
			Frames();
			Assert.False(looped.isPlaying);
		}
	}

	/// <summary>
	/// J50: EnableUI turns a HUD button's sys flag off and its parts go; on again brings them back.
	/// </summary>
	[Fact]
	public void EnableUIHidesAndRestoresHudParts()
	{
		using (var boot = Started()) {
			var map = GameInterface.instance.btnMap;
			Act("off", """{ "$type": "StateMachine.Action.EnableUI", "elementName": "Map", "enable": false }""");
			Frames();
			Assert.False(Storage.GetBool("sysMap"));
			Assert.False(map.GetComponent<UnityEngine.UI.Button>().enabled);
			Assert.False(map.transform.Find("Text").gameObject.activeSelf);

			Act("on", """{ "$type": "StateMachine.Action.EnableUI", "elementName": "Map", "enable": true }""");
			Frames();
			Assert.True(map.GetComponent<UnityEngine.UI.Button>().enabled);
			Assert.True(map.transform.Find("Text").gameObject.activeSelf);
		}
	}

	/// <summary>
	/// J49: a stateful action on an object of another scene is saved under its own key (no "sys."
	/// prefix) and IsActive reads it back while the object is not loaded.
	/// </summary>
	[Fact]
	public void StatefulStateOfAnAbsentSceneObjectIsSavedAndReadBack()
	{
		using (var boot = Started()) {
			var gate = Logic("gate", $$"""
				{ "$type": "StateMachine.State", "id": "close", "isDefaultState": true,
				  "actions": [ { "$type": "StateMachine.Stateful.Action.SetActive", "target": { "value": "{{YardRespawn}}" }, "active": { "value": false } } ],
				  "transitions": [ { "to": "closed", "conditions": [ { "$type": "StateMachine.Stateful.Condition.IsActive", "target": { "value": "{{YardRespawn}}" }, "value": { "value": false } } ] } ] },
				{ "$type": "StateMachine.State", "id": "closed" }
				""");
			Frames();
			Assert.Equal("false", Storage.GetString(YardRespawn + ".active"));
			Assert.Equal("active", Storage.GetString(YardRespawn + ".STATES"));
			Assert.Equal("closed", gate.currentState.id);
		}
	}

	/// <summary>
	/// J68: a LogicBehaviour's parameter components override the graph's parameters of the same
	/// uid for this object only, the graph asset keeps its own values.
	/// </summary>
	[Fact]
	public void ParameterComponentsOverrideTheGraphsParameters()
	{
		using (var boot = Started()) {
			var logic = Logic("well", $$"""
				{ "$type": "StateMachine.State", "id": "speak", "isDefaultState": true, "actions": [
				    { "$type": "StateMachine.Stateful.Action.Parameter.SetBool", "parameter": "{{GateOpen}}", "parameterValue": { "isConstant": false, "reference": "Open" } },
				    { "$type": "StateMachine.Action.DialogShow", "replica": { "isConstant": false, "reference": "Line" }, "titleRight": { "value": "Fox" } } ] }
				""", "", """
				{ "$type": "StateMachine.BoolParameter", "name": "Open", "referenceUid": "open" },
				{ "$type": "StateMachine.StringParameter", "name": "Line", "referenceUid": "line", "value": "dialog.hello" }
				""");
			var open = logic.gameObject.AddComponent<BoolParameterComponent>();
			open.referenceUid = "open";
			open.value = true;
			var line = logic.gameObject.AddComponent<StringParameterComponent>();
			line.referenceUid = "line";
			line.value = "dialog.key";
			Frames();
			Assert.True(Storage.GetBool("PARAM." + GateOpen));
			Assert.Equal("Have you seen my key? I lost it by the well.", DialogInterface.instance.replica.text);
			Assert.False(logic.stateMachine.GetBool("Open"));
		}
	}

	/// <summary>
	/// J69: a global parameter of the data read by one machine (its asset's default first) and
	/// set by another through storage.
	/// </summary>
	[Fact]
	public void GlobalParameterIsSharedBetweenMachines()
	{
		using (var boot = Started()) {
			var wait = Logic("wait", $$"""
				{ "$type": "StateMachine.State", "id": "shut", "isDefaultState": true, "transitions": [
				    { "to": "open", "conditions": [ { "$type": "StateMachine.Stateful.Condition.Parameter.GetBool", "parameter": "{{GateOpen}}", "parameterValue": { "value": true } } ] } ] },
				{ "$type": "StateMachine.State", "id": "open" }
				""");
			Frames();
			Assert.Equal("shut", wait.currentState.id);
			Assert.False(Storage.HasKey("PARAM." + GateOpen));
			Act("key", $$"""{ "$type": "StateMachine.Stateful.Action.Parameter.SetBool", "parameter": "{{GateOpen}}", "parameterValue": { "value": true } }""");
			Frames();
			Assert.Equal("open", wait.currentState.id);
		}
	}

	/// <summary>
	/// The story actions stand down with a warning where their target is missing: a quest action
	/// outside a quest's machine, an unknown quest, a camera anchor not in the scene.
	/// </summary>
	[Fact]
	public void StoryActionsWithoutTheirTargetDisableThemselves()
	{
		using (var boot = Started()) {
			var cam = CameraSingleton.instance.transform.position;
			var logic = Act("lost", """
				{ "$type": "StateMachine.Action.Quest.AssignQuest", "quest": { "value": "nowhere.quest" } },
				{ "$type": "StateMachine.Action.Quest.UpdateTask", "task": { "value": "quest.key.task" } },
				{ "$type": "StateMachine.Action.Quest.CompleteQuest" },
				{ "$type": "StateMachine.Action.CameraAlign", "anchor": { "value": "nowhere" }, "time": { "value": 0 } }
				""");
			Frames();
			Assert.All(logic.currentState.actions, a => Assert.False(a.enabled));
			Assert.Equal("", Storage.GetString("ACTIVE_QUESTS"));
			Assert.Null(QuestInterface.instance.CurrentQuest);
			Assert.Equal(cam, CameraSingleton.instance.transform.position);
		}
	}

	static int Count(string uid)
	{
		return Inventory.instance.GetItem(uid).count;
	}
}
