/*
 * Runs one cut scene at a time through static state: starting a scene spawns a GameObject that
 * drives a cloned state machine, locks the interface if it was visible and begins a Storage batch,
 * and DestroyCutScene undoes all of this, resets the camera and commits storage. The person
 * helpers spawn, remove and move characters by GameObject name, taking prefabs from the running
 * scene's PersonCreate actions.
 */
using UnityEngine;
using StateMachine;
using StateMachine.Action;

[AddComponentMenu("")]
internal class CutSceneController
{
	public static GameObject cutSceneObject;
	public static bool isCutSceneRun;
	public static bool isCutSceneEnd;
	public static bool showInterfaceOnEndCutScene;
	static string STR_CUT_SCENE = "cut_scene";

	public static void CreateCutScene(StateMachine.StateMachine stateMachine, string behaviourUid)
	{
		// Any running scene is fully torn down first, which commits its Storage batch before a new
		// one begins.
		DestroyCutScene();
		Singleton<CutSceneSkip>.instance.Show();
		
		cutSceneObject = new GameObject(STR_CUT_SCENE);
		StateMachine.StateMachineBehaviour behaviour = cutSceneObject.AddComponent<StateMachine.StateMachineBehaviour>();
		behaviour.SetUid(behaviourUid);
		// The state machine is cloned, so the running scene works on its own copy rather than on
		// the asset that was passed in.
		behaviour.stateMachine = Object.Instantiate(stateMachine);
		if (behaviour.stateMachine == null)
		{
			Debug.LogError("No statmachine for starting cutscene");
			return;
		}
		
		isCutSceneRun = true;
		// This is remembered so that DestroyCutScene releases the "cutscene" lock only when this
		// call took it.
		showInterfaceOnEndCutScene = Singleton<GameInterface>.instance.visible;
		if (showInterfaceOnEndCutScene)
		{
			Singleton<GameInterface>.instance.Lock("cutscene");
		}
		// This is matched by the Storage.Commit in DestroyCutScene.
		Storage.Begin();
		PlayerController.TryStop();
	}
	
	public static void Destroy()
	{
		// Unlike DestroyCutScene, this leaves the camera, the interface lock, the Storage batch
		// and the skip button as they are.
		if (cutSceneObject != null)
		{
			Object.Destroy(cutSceneObject);
			cutSceneObject = null;
			isCutSceneEnd = true;
			isCutSceneRun = false;
		}
	}

	public static void DestroyCutScene()
	{
		if (cutSceneObject != null)
		{
			Object.Destroy(cutSceneObject);
			cutSceneObject = null;
			isCutSceneEnd = true;
			isCutSceneRun = false;
			ResetCamera(0.2f);
			Storage.DeleteKey(STR_CUT_SCENE);
			if (showInterfaceOnEndCutScene)
			{
				Singleton<GameInterface>.instance.Release("cutscene");
			}
			Storage.Commit();
			Singleton<CutSceneSkip>.instance.Hide();
			Resources.UnloadUnusedAssets();
		}
	}

	public static void ResetCamera(float time = 0.2f, EasingType easing = EasingType.Linear)
	{
		Singleton<CameraSingleton>.instance.ResetCamera(time, easing);
	}

	public static void CreatePerson(string name, string anchor)
	{
		if (GameObject.Find(name) != null)
		{
			Debug.LogWarning("Try create existing person (" + name + ").");
			return;
		}

		GameObject personPrefab = null;
		// Every state's actions in the running cut scene are scanned, and the first PersonCreate
		// with this personName supplies the prefab, so a cut scene must be active.
		foreach (State state in cutSceneObject.GetComponent<StateMachine.StateMachineBehaviour>().stateMachine.states)
		{
			foreach (StateAction action in state.actions)
			{
				if (action is PersonCreate && (action as PersonCreate).personName == name)
				{
					personPrefab = (action as PersonCreate).personPrefab;
					break;
				}
			}
			if (personPrefab != null)
			{
				break;
			}
		}

		Object obj = Object.Instantiate(personPrefab, Reference.GetObject(anchor).transform.position, Reference.GetObject(anchor).transform.rotation);
		// The object is renamed to the person's name so that DestroyPerson and MovePerson can find
		// it with GameObject.Find.
		obj.name = name;
	}

	public static void DestroyPerson(string name)
	{
		GameObject person = GameObject.Find(name);
		if (person != null)
		{
			Object.Destroy(person);
		}
	}

	public static void MovePerson(string name, string anchor)
	{
        Transform pos = Reference.GetObject(anchor).transform;
        NavMeshAgent agent;
        // The name "player" is routed to the PlayerController's agent instead of being looked up
        // by name.
        if (name == "player")
        {
            agent = Singleton<PlayerController>.instance.GetComponent<NavMeshAgent>();
        }
        else
        {
            agent = GameObject.Find(name).GetComponent<NavMeshAgent>();
        }
        agent.SetDestination(pos.position);
    }
}
