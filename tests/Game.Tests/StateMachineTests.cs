/*
 * Tests for state machine graphs, which are written as JSON files under Resources, loaded through
 * Resources.Load, attached to new GameObjects and advanced by stepping the engine. Every test
 * first starts a fresh backend with StartStorage, so the values the machines save (through Storage
 * keys such as "sysIdle", "door.state" or "PARAM.Flag") begin empty. Graph, Host and Frames are
 * meant to be called in that order: build the graph asset, attach it to a host, then step frames
 * so the host can pick it up and run it.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using AssetBundles;
using StateMachine;
using UnityEngine;
using Xunit;
using static BackendWorld;

/// <summary>
/// Graphs read from JSON in the asset format, run by their hosts frame by frame, on the backend's
/// storage.
/// </summary>
[Collection("Engine")]
public class StateMachineTests
{
	// Idle (default, enables "sysIdle") goes to Open (enables "sysOpen") once the machine's Go is true.
	const string DoorGraph = """
		{ "$type": "StateMachine.StateMachine",
		  "parameters": [ { "$type": "StateMachine.BoolParameter", "name": "Go" } ],
		  "states": [
		    { "$type": "StateMachine.State", "name": "Idle", "id": "idle", "isDefaultState": true,
		      "actions": [ { "$type": "StateMachine.Action.EnableUI", "elementName": "Idle", "enable": true } ],
		      "transitions": [ { "to": "open", "conditions": [ { "$type": "StateMachine.Condition.CompareBool",
		        "parameter": { "isConstant": false, "reference": "Go" }, "equals": { "value": true } } ] } ] },
		    { "$type": "StateMachine.State", "name": "Open", "id": "open",
		      "actions": [ { "$type": "StateMachine.Action.EnableUI", "elementName": "Open", "enable": true } ] } ] }
		""";

	/// <summary>
	/// Calls the BackendWorld steps Start, NewBackend and Ready in that order, so each test runs on
	/// a new backend's storage.
	/// </summary>
	static void StartStorage()
	{
		Start();
		NewBackend();
		Ready();
	}

	/// <summary>
	/// Writes the JSON to Resources/&lt;name&gt;.json under the data path and loads it from there.
	/// A later call with the same name overwrites the file, which is how two tests can both use
	/// "door".
	/// </summary>
	static StateMachine.StateMachine Graph(string name, string json)
	{
		Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources"));
		File.WriteAllText(Path.Combine(Application.dataPath, "Resources", name + ".json"), json);
		return Resources.Load<StateMachine.StateMachine>(name);
	}

	/// <summary>
	/// The GameObject is named after the uid, so GameObject.Find can locate it. The InstanceUID is
	/// set only when T's object carries a Reference. That uid is the key a resumed run uses to find
	/// its saved state.
	/// </summary>
	static T Host<T>(string uid, StateMachine.StateMachine graph) where T : StateMachineBehaviour
	{
		var host = new GameObject(uid).AddComponent<T>();
		var reference = host.GetComponent<Reference>();
		if (reference != null)
			reference.InstanceUID = uid;
		host.stateMachine = graph;
		return host;
	}

	/// <summary>
	/// Each frame is 0.1 s, so the default of 3 frames advances 0.3 s. That is enough for a host to
	/// start its machine and run the default state.
	/// </summary>
	static void Frames(int count = 3)
	{
		for (int i = 0; i < count; i++) Engine.Step(0.1f);
	}

	[Fact]
	public void LogicTakesItsTransitionAndANewRunResumesTheSavedStateWithoutItsEnterActions()
	{
		StartStorage();
		var graph = Graph("door", DoorGraph);
		var logic = Host<LogicBehaviour>("door", graph);
		Frames();
		Assert.Equal("idle", logic.currentState.id);
		Assert.True(Storage.GetBool("sysIdle"));
		Assert.False(Storage.GetBool("sysOpen"));

		// The parameter is set on the executing machine and not on the loaded asset. The later
		// check that graph.GetBool("Go") is still false shows the two are separate.
		logic.executingStateMachine.SetBool("Go", true);
		Frames(1);
		Assert.Equal("open", logic.currentState.id);
		Assert.True(Storage.GetBool("sysOpen"));
		Assert.Equal("open.done", Storage.GetString("door.state"));
		Assert.False(graph.GetBool("Go"));

		// A new host with the same uid "door" must resume in "open". Clearing sysOpen first shows
		// that Open's enter action does not run again on resume.
		Object.Destroy(logic.gameObject);
		Storage.SetBool("sysOpen", false);
		var resumed = Host<LogicBehaviour>("door", graph);
		Frames();
		Assert.Equal("open", resumed.currentState.id);
		Assert.False(Storage.GetBool("sysOpen"));
		// The state's flag stays true, so resuming skips the enter actions without changing the
		// state's own setting.
		Assert.True(resumed.currentState.executeActionsOnEnter);
	}

	[Fact]
	public void PauseAllHoldsEveryMachineUntilReleased()
	{
		StartStorage();
		// The hold is set before the host exists. A host created while paused therefore never
		// builds its executing machine until the hold is released.
		StateMachineBehaviour.PauseAll(true);
		try
		{
			var host = Host<StateMachineBehaviour>("plain", Graph("door", DoorGraph));
			Frames();
			Assert.Null(host.executingStateMachine);
			Assert.False(Storage.GetBool("sysIdle"));
			StateMachineBehaviour.PauseAll(false);
			Frames(1);
			Assert.Equal("idle", host.currentState.id);
			Assert.True(Storage.GetBool("sysIdle"));
		}
		finally
		{
			// Releasing the hold again here means a failed assertion cannot leave the machines
			// paused for the other tests in the shared "Engine" collection.
			StateMachineBehaviour.PauseAll(false);
		}
	}

	/// <summary>
	/// J68: a condition that does not hold keeps the state: IsInstant asked for a non-instant
	/// object that has no InteractiveObject, CheckDistance far apart with no fallback time.
	/// </summary>
	[Theory]
	[InlineData("""{ "$type": "StateMachine.Condition.IsInstant", "target": { "isConstant": false, "reference": "Far" }, "Value": { "value": false } }""")]
	[InlineData("""{ "$type": "StateMachine.Stateful.Condition.CheckDistance", "from": { "value": "near" }, "to": { "value": "far" }, "comparer": "Less" }""")]
	public void ConditionThatDoesNotHoldKeepsTheState(string condition)
	{
		StartStorage();
		foreach (var uid in new[] { "near", "far" })
			new GameObject(uid).AddComponent<Reference>().InstanceUID = uid;
		GameObject.Find("far").transform.position = new Vector3(10, 0, 0);
		// Both inline conditions compare "near" at the origin against "far" at x = 10. The Far
		// parameter is filled only after the first frame, so the condition is checked both with
		// and without it set.
		var host = Host<StateMachineBehaviour>("check", Graph("check", $$"""
			{ "$type": "StateMachine.StateMachine", "parameters": [ { "$type": "StateMachine.ObjectParameter", "name": "Far" } ], "states": [
			    { "$type": "StateMachine.State", "id": "wait", "isDefaultState": true, "transitions": [ { "to": "done", "conditions": [ {{condition}} ] } ] },
			    { "$type": "StateMachine.State", "id": "done" } ] }
			"""));
		Frames(1);
		host.executingStateMachine.SetParameter("Far", GameObject.Find("far"));
		Frames();
		Assert.Equal("wait", host.currentState.id);
	}

	/// <summary>
	/// J68: an animation event passes its condition in the state's entry that heard it, not one
	/// heard before; an animator with no controller on the target is passed over.
	/// </summary>
	[Fact]
	public void AnimationEventPassesOnlyWhenHeardInTheState()
	{
		StartStorage();
		var dancer = new GameObject("dancer");
		dancer.AddComponent<Reference>().InstanceUID = "dancer";
		// "still" has an Animator but no controller, so the condition has to pass it over and use
		// the "legs" animator, whose clip carries the StateMachineEvent event.
		new GameObject("still").AddComponent<Animator>().transform.SetParent(dancer.transform, false);
		var legs = new GameObject("legs").AddComponent<Animator>();
		legs.transform.SetParent(dancer.transform, false);
		var clip = new AnimationClip { events = new[] { new UnityEngine.AnimationEvent { functionName = "StateMachineEvent" } } };
		legs.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip } };
		const string go = """{ "$type": "StateMachine.Condition.CompareBool", "parameter": { "isConstant": false, "reference": "Go" }, "equals": { "value": """;
		var host = Host<StateMachineBehaviour>("dance", Graph("dance", $$"""
			{ "$type": "StateMachine.StateMachine", "parameters": [ { "$type": "StateMachine.BoolParameter", "name": "Go" } ], "states": [
			    { "$type": "StateMachine.State", "id": "idle", "isDefaultState": true, "transitions": [ { "to": "dance", "conditions": [ {{go}} true } } ] } ] },
			    { "$type": "StateMachine.State", "id": "dance", "transitions": [ { "to": "idle", "conditions": [ {{go}} false } } ] },
			      { "to": "done", "conditions": [ { "$type": "StateMachine.Condition.AnimationEvent", "targetType": 1, "wwObject": { "value": "dancer" }, "eventName": { "value": "step" } } ] } ] },
			    { "$type": "StateMachine.State", "id": "done" } ] }
			"""));
		Frames(1);
		// Setting Go true and then false takes the machine into "dance" and back to "idle". The
		// "step" event below is therefore heard outside the dance state.
		foreach (bool on in new[] { true, false }) {
			host.executingStateMachine.SetBool("Go", on);
			Frames(1);
		}
		// The test expects the condition to have placed this handler on the animator that has a
		// controller.
		var handler = legs.GetComponent<AnimationEventHandler>();
		handler.StateMachineEvent("step");
		host.executingStateMachine.SetBool("Go", true);
		// After two frames the machine is back in "dance" and stays there, because the "step"
		// heard while in "idle" does not count for this entry. Only the second "step" moves it on
		// to "done".
		Frames(2);
		Assert.Equal("dance", host.currentState.id);
		handler.StateMachineEvent("step");
		Frames(1);
		Assert.Equal("done", host.currentState.id);
	}

	[Fact]
	public void ParameterLinkedToAGlobalOneReadsAndWritesIt()
	{
		StartStorage();
		string file = Path.Combine(Application.streamingAssetsPath, "auto", "globalparameters.asset");
		File.WriteAllText(file, """
			{ "GlobalParameterCollection": { "$type": "StateMachine.GlobalParameterCollection",
			  "parameters": [ { "$type": "StateMachine.BoolParameter", "name": "Global", "value": true } ] } }
			""");
		// Registers the file directly in AssetBundleManager's private loaded-bundle table under
		// "auto/globalparameters.asset", so the global parameter collection is found without a
		// real bundle download.
		var bundles = (IDictionary)typeof(AssetBundleManager).GetField("loadedAssetBundles", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		bundles["auto/globalparameters.asset"] = new LoadedAssetBundle(AssetBundle.LoadFromFile(file));
		var host = Host<StateMachineBehaviour>("flags", Graph("flags", """
			{ "$type": "StateMachine.StateMachine", "states": [
			    { "$type": "StateMachine.State", "id": "set", "isDefaultState": true,
			      "actions": [ { "$type": "StateMachine.Stateful.Action.Parameter.SetBool",
			        "parameterName": { "value": "Flag" }, "parameterValue": { "isConstant": false, "reference": "Global" } } ],
			      "transitions": [ { "to": "done", "conditions": [ { "$type": "StateMachine.Stateful.Condition.Parameter.GetBool",
			        "parameterName": { "value": "Flag" }, "parameterValue": { "isConstant": false, "reference": "Global" } } ] } ] },
			    { "$type": "StateMachine.State", "id": "done" } ] }
			"""));
		Frames();
		// The action copies Global (true) into Flag, which is stored under the "PARAM." prefix.
		// The GetBool condition then passes, so the machine reaches "done" within the three
		// frames.
		Assert.True(Storage.GetBool("PARAM.Flag"));
		Assert.Equal("done", host.currentState.id);

		var action = (StateMachine.Stateful.Action.Parameter.SetBool)host.executingStateMachine.states[0].actions[0];
		// Writing through the action's linked value changes the global parameter itself, so the
		// link points at the global parameter and is not a copy of it.
		action.parameterValue.Value = false;
		Assert.False(((BoolParameter)GlobalParameterCollection.GetParameter("Global")).Value);
	}

	[Fact]
	public void StatefulObjectReplaysItsSavedActionsOnLoad()
	{
		StartStorage();
		var lamp = new GameObject("lamp").AddComponent<StatefulObject>();
		lamp.GetComponent<Reference>().InstanceUID = "lamp";
		Host<LogicBehaviour>("switch", Graph("switch", """
			{ "$type": "StateMachine.StateMachine", "states": [ { "$type": "StateMachine.State", "id": "off", "isDefaultState": true,
			  "actions": [ { "$type": "StateMachine.Stateful.Action.SetActive", "target": { "value": "lamp" }, "active": { "value": false } } ] } ] }
			"""));
		Frames();
		Assert.False(lamp.gameObject.activeSelf);

		// One frame lets the destroy take effect before a new "lamp" with the same uid is created.
		// The new object must then replay the saved SetActive(false) on load.
		Object.Destroy(lamp.gameObject);
		Frames(1);
		var loaded = new GameObject("lamp").AddComponent<StatefulObject>();
		loaded.GetComponent<Reference>().InstanceUID = "lamp";
		Frames(1);
		Assert.False(loaded.gameObject.activeSelf);
	}

	/// <summary>
	/// J49: a saved state loads past value parts its action does not declare; one under an action
	/// key no class declares, or never saved, loads as null, and an object replays the rest.
	/// </summary>
	[Fact]
	public void SavedStatesLoadPastExtraPartsAndUnknownOrUnsavedOnesAsNull()
	{
		StartStorage();
		// The saved value has an extra "|extra" part that the action does not declare. The list of
		// states names "gone" (a key no class declares) first and "active" second.
		Storage.SetString("sys.lamp.active", "false|extra");
		Storage.SetString("sys.lamp.STATES", "gone,active");
		// Index 0 is "gone", which loads as null. The lamp below still replays "active" and turns
		// itself off.
		Assert.Null(StateMachine.Stateful.Action.StatefulAction.LoadAll("lamp")[0]);
		var lamp = new GameObject("lamp").AddComponent<StatefulObject>();
		lamp.GetComponent<Reference>().InstanceUID = "lamp";
		Frames(1);
		Assert.False(lamp.gameObject.activeSelf);
		// No state of this type was ever saved for "lamp", so Load returns null.
		Assert.Null(StateMachine.Stateful.Action.StatefulAction.Load<StateMachine.Stateful.Action.SetAmbientLightSmooth>("lamp"));
	}
}
