/*
 * Per-scene settings found through the "ScenePreferences" tag; the static accessors look up the
 * tagged object to give the current scene and location uids. When no game preferences exist, Awake
 * creates them and starts the preloader on this scene. SetupScene then waits for storage, creates
 * the core singletons, passes the camera limits and skybox on, and records the scene uid in
 * storage. Ambient light is handed to the controller, which is advanced every frame.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("")]
[RequireComponent(typeof(StatefulObject))]
public class ScenePreferences : ManagedObject
{
	public override ReferenceLabel associatedReferenceType { get { return ReferenceLabel.ScenePreferences; } }

	[ReadOnlyReference]
	public string sceneUID;
	[GameObjectFilter(ReferenceFilterScope.CurrentScene, ReferenceLabel.Anchor)]
	public string defaultRespawn;

	public float autoTangageMin;
	public float autoTangageMax = 10.0f;

	public Material skyboxMaterial;

    public AmbientLightController ambientController = new AmbientLightController();

    public Color ambientLight = new Color(0.1f, 0.1f, 0.1f, 1f);
	private bool notifyStorage = true;

	public static ScenePreferences current
	{
		get
		{
			GameObject prefs = GameObject.FindWithTag("ScenePreferences");
			if (prefs == null)
				return null;
			
			return prefs.GetComponent<ScenePreferences>();
		}
	}

	public static string CurrentSceneUID
	{
		get
		{
			GameObject prefs = GameObject.FindWithTag("ScenePreferences");
			if (prefs == null)
				return string.Empty;

			return prefs.GetComponent<ScenePreferences>().sceneUID;
		}
	}

	public static string CurrentLocationUID
	{
		get
		{
			string sceneUID = CurrentSceneUID;
			// An empty uid means no tagged object was found. Otherwise the scene asset must
			// resolve, because its location uid is read directly.
			if (sceneUID != string.Empty)
				return Reference.GetAsset<SceneInfo>(sceneUID).locationUID;
			else
				return string.Empty;
		}
	}

	public void OnValidate()
	{
		// Sets the tag that the static lookups depend on, and previews the ambient colour in the
		// editor.
		gameObject.tag = "ScenePreferences";
		RenderSettings.ambientLight = ambientLight;
	}

	public void RestoreAmbientLight(float t)
	{
        ambientController.RestoreAmbientLight(ambientLight, t);
	}

	public void SetCustomAmbientLight(Color value, float t)
	{
        ambientController.SetCustomAmbientLight(value, t);
	}

	public void Awake()
	{
		if (GamePreferences.instance == null)
		{
			AssetBundles.AssetBundleManager.CreateGamePreferences();
			Logging.Debug("Entering editor mode");

			var preloader = Singleton<Preloader>.instance;
			// Uses the tagged object's scene uid, so the preloader starts on this scene.
			SceneInfo info = Reference.GetAsset<SceneInfo>(ScenePreferences.CurrentSceneUID);
			preloader.SetupCustomStartScene(info);

			Preloader.Show();
		}

		StartCoroutine(SetupScene());
	}

	public IEnumerator SetupScene()
	{
		// Always waits for at least one frame end before checking storage.
		yield return new WaitForEndOfFrame();
		while(!Storage.Ready)
			yield return new WaitForEndOfFrame();

        ambientController.ApplyAmbient(ambientLight);
		Singleton<Logging>.InstantiateSingleton();
		Singleton<AudioManager>.InstantiateSingleton();
		Singleton<CameraSingleton>.InstantiateSingleton();
		Singleton<QuestManager>.InstantiateSingleton();
		Singleton<GameInterface>.InstantiateSingleton();

		Singleton<CameraSingleton>.instance.autoTangageMin = autoTangageMin;
		Singleton<CameraSingleton>.instance.autoTangageMax = autoTangageMax;

		Singleton<CameraSingleton>.instance.SetSkybox(skyboxMaterial);

		Debug.Log("set CURRENT_SCENE_UID to " + sceneUID);
		Storage.SetString("CURRENT_SCENE_UID", sceneUID);
	}

    public void Update()
    {
        ambientController.UpdateAmbient();
    }
}
