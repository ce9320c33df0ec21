using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// World jobs on the running game: objects a scene would hold are placed beside the player.
/// </summary>
[Collection("Engine")]
public class WorldTests
{
	const string Key = "99E44488-3300-508E-804D-996BE2987399", Stone = "CFDEE166-33DF-505D-A771-74A5CFD19857";
	const string Wood = "393992CA-F09E-571A-A1E4-4761ACAC1D31", Plank = "6C5BA90B-36AD-5F7B-9E54-569DDF18ED4E";

	static Boot Started(Boot boot = null)
	{
		boot = boot ?? new Boot();
		boot.Start();
		Assert.True(boot.Loaded(), "boot did not finish");
		var machine = PlayerController.instance.GetComponent<StateMachine.StateMachineBehaviour>();
		Assert.True(boot.Run(() => machine.executingStateMachine != null));
		return boot;
	}

	/// <summary>
	/// An object with a mesh child, 6 m to the player's right, with the logic graph's states
	/// (json) when given.
	/// </summary>
	static T Place<T>(Boot boot, string uid, string states = null) where T : Component
	{
		var go = new GameObject(uid);
		go.transform.position = PlayerController.instance.transform.position + new Vector3(6, 0, 0);
		go.AddComponent<Reference>().InstanceUID = uid;
		var mesh = new GameObject("mesh");
		mesh.AddComponent<MeshRenderer>();
		mesh.transform.SetParent(go.transform, false);
		if (states != null)
			go.AddComponent<LogicBehaviour>().stateMachine = Graph(boot, uid, states);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static StateMachine.StateMachine Graph(Boot boot, string name, string states)
	{
		string file = Path.Combine(boot.Home, name);
		File.WriteAllText(file, "{\"g\":{\"$type\":\"StateMachine.StateMachine\",\"states\":" + states + "}}");
		return AssetBundle.LoadFromFile(file).LoadAsset<StateMachine.StateMachine>("g");
	}

	static string State(Component c)
	{
		var logic = c.GetComponent<LogicBehaviour>();
		return logic.currentState == null ? null : logic.currentState.id;
	}

	static int Count(string uid)
	{
		return Inventory.instance.GetItem(uid).count;
	}

	/// <summary>
	/// J17, J18: a tap walks the player to the object, outlined on the way, and its top active
	/// handler runs: the plain one while the key is missing, the key's one (priority 1, tapped on
	/// its icon) once it is held.
	/// </summary>
	[Fact]
	public void TapWalksToTheObjectAndRunsItsTopActiveHandler()
	{
		using (var boot = Started()) {
			var gate = Place<InteractiveObject>(boot, "gate", """
				[ { "$type": "StateMachine.State", "id": "locked", "isDefaultState": true, "transitions": [
				    { "to": "open", "conditions": [ { "$type": "StateMachine.Condition.ItemInteraction", "item": { "value": "99E44488-3300-508E-804D-996BE2987399" } } ] },
				    { "to": "knock", "conditions": [ { "$type": "StateMachine.Condition.SimpleInteraction" } ] } ] },
				  { "$type": "StateMachine.State", "id": "knock", "actions": [ { "$type": "StateMachine.Action.EnableUI", "elementName": "Knock", "enable": true } ],
				    "transitions": [ { "to": "locked", "conditions": [] } ] },
				  { "$type": "StateMachine.State", "id": "open" } ]
				""");
			Assert.True(boot.Run(() => gate.hasHandler));
			var outline = gate.GetComponentInChildren<EchoGameObject>();
			Assert.Null(gate.icon.transform.Find("Content"));

			PointerInput.Click(gate.gameObject);
			Assert.True(outline.outlined);
			Assert.True(boot.Run(() => Storage.GetBool("sysKnock")), "the plain handler did not run");
			Assert.InRange((PlayerController.instance.transform.position - gate.transform.position).magnitude, 0, 2.5f);
			Assert.False(outline.outlined);
			Assert.True(boot.Run(() => State(gate) == "locked"));

			Storage.SetBool("sysKnock", false);
			Inventory.instance.AddItem<CleaningTraffic>(Key);
			Assert.True(boot.Run(() => gate.icon.transform.Find("Content") != null));
			Assert.Same(Reference.GetAsset<GameItem>(Key).sprite, gate.icon.transform.Find("Content").GetComponent<Image>().sprite);
			var away = gate.transform.position - new Vector3(8, 0, 0);
			PlayerController.instance.SetTarget(null, away);
			Assert.True(boot.Run(() => PlayerController.instance.transform.position == away));
			PointerInput.Click(gate.icon.gameObject);
			Assert.True(boot.Run(() => State(gate) == "open"), "the key's handler did not run");
			Assert.False(Storage.GetBool("sysKnock"));
		}
	}

	/// <summary>
	/// J16, J17: an object the player can't reach, at its interaction point or around it, leaves
	/// the player with no target, not the one set before.
	/// </summary>
	[Fact]
	public void UnreachableObjectLeavesNoTarget()
	{
		const string states = """
			[ { "$type": "StateMachine.State", "id": "wait", "isDefaultState": true, "transitions": [
			    { "to": "done", "conditions": [ { "$type": "StateMachine.Condition.SimpleInteraction" } ] } ] },
			  { "$type": "StateMachine.State", "id": "done" } ]
			""";
		using (var boot = Started()) {
			var gate = Place<InteractiveObject>(boot, "gate", states);
			var pit = Place<InteractiveObject>(boot, "pit", states);
			pit.transform.position += new Vector3(0, 0, 6);
			var hole = pit.gameObject.AddComponent<NavMeshObstacle>();
			hole.carving = true;
			hole.size = new Vector3(4, 1, 4);
			Assert.True(boot.Run(() => gate.hasHandler && pit.hasHandler));
			var navigator = PlayerController.instance.GetComponent<CharacterNavigator>();
			var target = (StateMachine.ObjectParameter)navigator.GetComponent<StateMachine.StateMachineBehaviour>().executingStateMachine.GetPrameter("Target");
			foreach (bool custom in new[] { true, false }) {
				pit.useCustomInteractionPosition = custom;
				navigator.SetTarget(gate.gameObject, gate.transform.position);
				Assert.Same(gate.gameObject, target.Value);
				navigator.SetTarget(pit.gameObject, pit.transform.position);
				Assert.Null(navigator.currentTarget);
				Assert.Null(target.Value);
			}
		}
	}

	/// <summary>
	/// J19: the first tap uses a stone and starts a timer that a restart keeps; a tap while it
	/// runs opens the speed-up, paid in crystals; a tap once it is over takes the transition.
	/// </summary>
	[Fact]
	public void TimedInteractionUsesItsItemKeepsItsTimerAcrossARestartAndIsSpedUp()
	{
		const string states = """
			[ { "$type": "StateMachine.State", "id": "wait", "isDefaultState": true, "transitions": [ { "to": "done", "conditions": [
			    { "$type": "StateMachine.Condition.DeferredInteraction", "item": { "value": "CFDEE166-33DF-505D-A771-74A5CFD19857" }, "interactionTime": { "value": 600 } } ] } ] },
			  { "$type": "StateMachine.State", "id": "done" } ]
			""";
		using (var boot = Started()) {
			var stump = Place<InteractiveObject>(boot, "stump", states);
			Assert.True(boot.Run(() => State(stump) == "wait"));
			Assert.False(stump.hasHandler);
			Inventory.instance.AddItem<CleaningTraffic>(Stone);
			Assert.True(stump.hasHandler);
			PointerInput.Click(stump.gameObject);
			Assert.True(boot.Run(() => Count(Stone) == 0), "the stone was not used");
			Assert.True(Storage.HasKey("INTERACTION.stump." + Stone));
			Assert.True(boot.Run(() => Storage.isIdle));

			Started(boot);
			stump = Place<InteractiveObject>(boot, "stump", states);
			Assert.True(boot.Run(() => stump.hasHandler));
			PointerInput.Click(stump.gameObject);
			SpeedUp(boot, ((StateMachine.Condition.DeferredInteraction)stump.handler).progress);
			Assert.Equal("wait", State(stump));
			PointerInput.Click(stump.gameObject);
			Assert.True(boot.Run(() => State(stump) == "done"), "no transition once done");
			Assert.False(Storage.HasKey("INTERACTION.stump." + Stone));
		}
	}

	/// <summary>
	/// A workbench (the data's two recipes), its logic graph's states given.
	/// </summary>
	static CraftEngine Bench(Boot boot, string states)
	{
		var bench = Place<CraftEngine>(boot, "bench", states);
		bench.craftMachineUid = "B66E69D0-5D5D-59AD-AC9C-60742360E85E";
		return bench;
	}

	/// <summary>
	/// Speeds up the running timer from its window, then waits until it is over.
	/// </summary>
	static void SpeedUp(Boot boot, IInteractionProgress progress)
	{
		var boost = BoostInterface.instance;
		Assert.True(boot.Run(() => boost.opened), "the speed-up did not open");
		int crystals = Count(Model.MONEY_UID), price = Model.SpeedUpPrice(progress.remainingTime);
		Assert.InRange(price, 1, crystals);
		PointerInput.Click(boost.btnBoost);
		Assert.True(boot.Run(() => progress.complete && Count(Model.MONEY_UID) == crystals - price), "not sped up for its price");
	}

	/// <summary>
	/// J28: the craft window lists the machine's recipes and lets a recipe start only with its
	/// ingredients held; the craft uses them, a restart keeps it, and once sped up a tap collects
	/// the reward.
	/// </summary>
	[Fact]
	public void CraftAtAMachineUsesTheIngredientsAndGivesTheReward()
	{
		const string states = """
			[ { "$type": "StateMachine.State", "id": "on", "isDefaultState": true, "actions": [
			    { "$type": "StateMachine.Stateful.Action.Craft.EnableInterface", "enableInterface": { "value": true } },
			    { "$type": "StateMachine.Stateful.Action.Craft.ShowOrHideRecipe", "recipePosition": { "value": 0 }, "show": { "value": true } },
			    { "$type": "StateMachine.Stateful.Action.Craft.ShowOrHideRecipe", "recipePosition": { "value": 1 }, "show": { "value": true } } ] } ]
			""";
		using (var boot = Started()) {
			var bench = Bench(boot, states);
			Inventory.instance.AddItem<CleaningTraffic>(Wood, 3);
			Inventory.instance.AddItem<CleaningTraffic>(Stone, 1);
			Assert.True(boot.Run(() => bench.GetComponent<InteractiveObject>().hasHandler));
			PointerInput.Click(bench.gameObject);
			var window = CraftInterface.instance;
			Assert.True(boot.Run(() => window.opened), "the craft window did not open");
			Assert.Equal(new[] { "Plank", "Lantern" }, window.recipesContainer.GetComponentsInChildren<Text>().Select(t => t.text));
			window.SetActiveRecipe(1);
			Assert.False(window.craftButton.interactable);
			window.SetActiveRecipe(0);
			Assert.True(window.craftButton.interactable);
			PointerInput.Click(window.craftButton.gameObject);
			Assert.True(boot.Run(() => bench.progress != null));
			Assert.Equal(1, Count(Wood));
			Assert.Equal(0, Count(Stone));
			Assert.True(boot.Run(() => Storage.isIdle));

			Started(boot);
			bench = Bench(boot, states);
			Assert.True(boot.Run(() => bench.progress != null && bench.GetComponent<InteractiveObject>().hasHandler), "the craft did not survive");
			PointerInput.Click(bench.gameObject);
			SpeedUp(boot, bench.progress);
			PointerInput.Click(bench.gameObject);
			Assert.True(boot.Run(() => Count(Plank) == 1), "no reward");
			Assert.Null(bench.progress);
		}
	}

	/// <summary>
	/// J29: the auto-craft condition offers its recipe only while its ingredients are held; a tap
	/// starts it, a tap when it is over collects it and takes the transition.
	/// </summary>
	[Fact]
	public void AutoCraftStartsItsRecipeAndCollectsIt()
	{
		using (var boot = Started()) {
			var bench = Bench(boot, """
				[ { "$type": "StateMachine.State", "id": "wait", "isDefaultState": true, "transitions": [ { "to": "done", "conditions": [
				    { "$type": "StateMachine.Condition.CraftInteraction", "recipeIndex": { "value": 0 } } ] } ] },
				  { "$type": "StateMachine.State", "id": "done" } ]
				""");
			var interactive = bench.GetComponent<InteractiveObject>();
			Inventory.instance.AddItem<CleaningTraffic>(Wood, 2);
			Assert.True(boot.Run(() => State(bench) == "wait"));
			Assert.False(interactive.hasHandler);
			Inventory.instance.AddItem<CleaningTraffic>(Stone, 1);
			Assert.True(interactive.hasHandler);
			PointerInput.Click(bench.gameObject);
			Assert.True(boot.Run(() => bench.progress != null), "the craft did not start");
			Assert.Equal(0, Count(Wood));
			PointerInput.Click(bench.gameObject);
			SpeedUp(boot, bench.progress);
			PointerInput.Click(bench.gameObject);
			Assert.True(boot.Run(() => State(bench) == "done"), "not collected");
			Assert.Equal(1, Count(Plank));
		}
	}

	/// <summary>
	/// J12, J17: the pointing hand a graph shows on a level exit walks the player there when
	/// clicked, and the exit takes the player to its target scene, at its anchor.
	/// </summary>
	[Fact]
	public void PointingHandOnALevelExitTakesThePlayerToItsScene()
	{
		using (var boot = Started()) {
			var exit = Place<LevelExit>(boot, "exit", """
				[ { "$type": "StateMachine.State", "id": "show", "isDefaultState": true, "actions": [
				    { "$type": "StateMachine.Stateful.Action.PointingHand", "orientation": "TopRight" } ] } ]
				""");
			exit.target = "F77E45D7-2EA9-5F71-A6B7-3B210D1B435C";
			Assert.True(boot.Run(() => exit.GetComponent<PointingHandHolder>() != null && exit.hasHandler));
			PointerInput.Click(exit.GetComponent<PointingHandHolder>().pointingHand);
			var yard = Model.Get<SceneInfo>(2u);
			Assert.True(boot.Run(() => ScenePreferences.CurrentSceneUID == yard.InstanceUID && !Preloader.instance.visible), "the exit did not lead to the yard");
			Assert.Equal(Reference.GetObject(exit.target).transform.position, PlayerController.instance.transform.position);
		}
	}

	/// <summary>
	/// J16: a tap on the floor (its renderer hidden) moves nobody while the player's graph forbids
	/// movement, and walks the player there once it allows it.
	/// </summary>
	[Fact]
	public void FloorTapIsRefusedWhileMovementIsForbidden()
	{
		using (var boot = Started()) {
			var player = PlayerController.instance;
			var machine = player.GetComponent<StateMachine.StateMachineBehaviour>().executingStateMachine;
			var floor = Place<FloorController>(boot, "floor").gameObject;
			floor.AddComponent<MeshRenderer>();
			Engine.Step(0.1f);
			Assert.False(floor.GetComponent<Renderer>().enabled);
			var start = player.transform.position;
			var to = start + new Vector3(4, 0, 0);

			machine.SetBool("AllowMovement", false);
			PointerInput.Click(floor, to);
			for (int i = 0; i < 30; i++) Engine.Step(0.1f);
			Assert.Equal(start, player.transform.position);

			machine.SetBool("AllowMovement", true);
			PointerInput.Click(floor, to);
			Assert.True(boot.Run(() => player.transform.position == to));
		}
	}

	/// <summary>
	/// J51: a shadow caster's change makes the shadow camera draw once and the map follows the
	/// quality; a receiver combines its meshes; the ambient light fades to a graph's color and
	/// back.
	/// </summary>
	[Fact]
	public void ShadowsAndAmbientLightFollowTheirSettings()
	{
		using (var boot = Started()) {
			var projector = new GameObject("shadows").AddComponent<FastShadowProjector>();
			var cam = projector.GetComponent<Camera>();
			Engine.Step(0.1f);
			Assert.False(cam.enabled);
			Assert.Equal(256, cam.targetTexture.width);
			var caster = new GameObject("rock").AddComponent<ShadowCaster>();
			Assert.Equal(LayerMask.NameToLayer("CastShadows"), caster.gameObject.layer);
			Assert.True(cam.enabled);
			projector.shadowQuality = FastShadowProjector.ShadowQualityType.High;
			Engine.Step(0.1f);
			Assert.False(cam.enabled);
			Assert.Equal(1024, cam.targetTexture.width);

			var ground = new GameObject("ground");
			ground.transform.position = new Vector3(4, 0, 2);
			ground.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right } };
			var tile = new GameObject("tile");
			tile.transform.SetParent(ground.transform, false);
			tile.transform.localPosition = Vector3.forward;
			tile.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { Vector3.zero } };
			ground.AddComponent<ShadowReciever>();
			Engine.Step(0.1f);
			Assert.Equal(new[] { Vector3.zero, Vector3.right, Vector3.forward }, ground.GetComponent<MeshFilter>().mesh.vertices);

			var gray = RenderSettings.ambientLight;
			Place<Reference>(boot, "sky", """
				[ { "$type": "StateMachine.State", "id": "dusk", "isDefaultState": true, "actions": [ { "$type": "StateMachine.Stateful.Action.SetAmbientLightSmooth",
				    "color": { "value": { "r": 1, "g": 0, "b": 0, "a": 1 } }, "timeout": { "value": 2 } } ] } ]
				""");
			for (int i = 0; i < 11; i++) Engine.Step(0.1f);
			Assert.Equal(Color.Lerp(gray, Color.red, 0.5f).ToString(), RenderSettings.ambientLight.ToString());
			Assert.True(boot.Run(() => RenderSettings.ambientLight == Color.red));
			ScenePreferences.current.RestoreAmbientLight(0);
			Assert.Equal(gray, RenderSettings.ambientLight);
		}
	}
}
