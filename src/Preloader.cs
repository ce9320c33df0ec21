/*
 * Drives the loading screen and the game's boot and level-change sequences. Start runs again on
 * each Restart. It pauses state machines, prepares asset bundles and a storage backend, and loads
 * the starting scene. It then spawns or warps the player and unpauses. Level changes go from
 * ChangeLevel (teleport keys, map window or immediate load) to ChangeLevelNow, which empties
 * memory through the Blank scene. It then either requests location info, handled by
 * OnNewLocationInfo, or calls DoChangeLevel directly. The visible flag is mirrored into the
 * animator, and while it is set PlayerController does not start moving. The scene-progress value
 * feeds the percentage that Update displays.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using Facebook.Unity;
using System.Linq;
using System.IO; 

public class Preloader: Singleton<Preloader>
{
	/// <summary>
	/// Assigned in Init; the visible setter uses it, so visible must not be set before Init runs.
	/// </summary>
	private Animator animator = null;
	
	public TMPro.TextMeshProUGUI progressText;
	public RectTransform progressValue;
	
	[ReadOnly]
	public string status;
		
	public StorageType storage;
	private bool startNewGame = false;
	
	private bool _visible = false;
	
	public bool visible {
		get {
			return _visible;
		}	
		set {
			_visible = value;
			animator.SetBool("visible", value);
		}
	}
	
	/// <summary>
	/// Progress is reset only on the hidden-to-shown change, so repeated Show calls keep the
	/// current progress.
	/// </summary>
	public static void Show()
	{
		if (instance.visible == false)
		{
			ResetProgress();
		}
		instance.visible = true;
	}
	
	public static void Hide()
	{
		// While the Loading or Blank scene is loaded the screen stays up; ChangeLevelNow passes
		// through Blank.
		if (Application.loadedLevelName == "Loading" || Application.loadedLevelName == "Blank")
		{
			return;
		}
		instance.visible = false;
	}
		
	/// <summary>
	/// Unity runs this as a coroutine at startup, and Restart runs it again.
	/// </summary>
	public IEnumerator Start() 
	{
		StateMachine.StateMachineBehaviour.PauseAll(true);
		Application.targetFrameRate = 60;
		Debug.Log("Start loading (click to show info)\n  " +
			"Server host: " + Config.instance.ServerIP + "\n  " +
			"Resolution: " + GetComponent<Canvas>().pixelRect.size + "\n  " +
			"ScaleFactor: " + GetComponent<Canvas>().scaleFactor + "\n");
		
		RemoteStatistic.Init(RemoteBackend.externId);
		
		ResetProgress();
		
		yield return Scheduler.WaitFor(() => Caching.ready);
		// Bundle setup runs on first boot, and again after DoNewGame has set
		// GamePreferences.instance to null.
		if (GamePreferences.instance == null)
		{
			status = "Wait for caching...";
			while (!Caching.ready) {
				yield return null;
			}
		
			status = "Loadnig preferences..";		
			yield return StartCoroutine(AssetBundles.AssetBundleManager.InitializeForGame());
			if (AssetBundles.AssetBundleManager.HasErrors)
			{
				yield break;
			}
		}
		
		status = "Connecting to storage...";
		if (!Storage.HasBackend)
		{
			// Created once and kept across scene loads by DontDestroyOnLoad.
			GameObject go = new GameObject("RemoteBackend");
			RemoteBackend backend = go.AddComponent<RemoteBackend>();
			DontDestroyOnLoad(backend);
			Storage.SetBackend(backend);
		}
		
		// Waits a frame at a time until storage is ready or has disconnected.
		while (!Storage.Ready) 
		{
			yield return new WaitForEndOfFrame();
			if (Storage.isDisconnected)
			{
				break;
			}
		}
		
		// The new-game path moves to Blank, unloads the old location's bundles and destroys the
		// player so a fresh one is spawned below. It then frees memory and sets
		// useCustomStartScene so a custom start scene, if set, is used next.
		if (startNewGame)
		{
			Application.LoadLevel("Blank");
			yield return new WaitForSeconds(1.0f);
			
			SceneInfo scene = SceneInfo.current;
			if (scene != null && scene.location != null) {
				Debug.Log("Disposing location");
				scene.location.UnloadBundles();
			} else {
				Debug.Log("Do not Dispose location");
			}
			
			if (Singleton<PlayerController>.HasInstance)
			{
				Destroy(Singleton<PlayerController>.instance.gameObject);
			}
			
			Resources.UnloadUnusedAssets();
			GC.Collect();
			
			startNewGame = false;
			useCustomStartScene = true;
			
			while (!Storage.Ready && !Storage.isDisconnected)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		bool isError = false;
		// On disconnect or version mismatch a message is shown and loading ends, leaving the
		// screen visible and state machines paused.
		if (Storage.isDisconnected)
		{
			if (Storage.state == StorageState.DISCONNECT)
			{
				MessageWindow.instance.Show(Model.GetText("gui.disconnect"), Model.GetText("gui.disconnect_title"), MessageWindow.Options.ReloadOnClose);
				isError = true;
			}
			if (Storage.state == StorageState.WRONG_VERSION)
			{
				MessageWindow.instance.Show(Model.GetText("gui.wrong_version"), Model.GetText("gui.wrong_version_title"), MessageWindow.Options.AppStoreOnClose);
				isError = true;
			}
			yield break;
		}
	
		if (storage == StorageType.Remote)
		{
			SceneInfo scene;
			// The custom start scene is used once; its location info is requested only if it
			// differs from the stored location, and the request is not awaited before loading.
			if (customStartScene != null && useCustomStartScene)
			{
				useCustomStartScene = false;
				scene = customStartScene;
				var request = new SROGetLocationInfo(scene.location);
				request.failOnErrors = true;
				if (Storage.locationUID != scene.locationUID) {
					Storage.DoRequest(request, (StorageRequest rsp) => {
						Storage.locationUID = scene.locationUID;
					});
				}
			}
			else
			{
				scene = Storage.GetCurrentScene();
			}
			Debug.Log("Loading scene first time" + scene.SceneName + ". Start new game: " + startNewGame);
			
			yield return StartCoroutine(scene.LoadLevel());
			if (scene.LevelLoaded)
			{
                Debug.Log("Done loading " + scene.SceneName);
			} 
			else
			{	
				MessageWindow.instance.Show(Model.GetText("gui.disconnect"), Model.GetText("gui.disconnect_title"), 
					MessageWindow.Options.ReloadOnClose);
				yield break;
			}
			AssetBundleManager.DeleteUnusedData();
		}
		else
		{
		    // Local storage always loads customStartScene.
		    yield return StartCoroutine(customStartScene.LoadLevel());
			if (!customStartScene.LevelLoaded)
			{
				MessageWindow.instance.Show(Model.GetText("gui.disconnect"), Model.GetText("gui.disconnect_title"), 
					MessageWindow.Options.ReloadOnClose);
				yield break;
			}
		}
		
		yield return new WaitForEndOfFrame();
		
		var resp = ScenePreferences.current == null ? null : Reference.GetObject(ScenePreferences.current.defaultRespawn);
		// A player is instantiated at the default respawn only when none exists; Warp runs either
		// way, and a null respawn means the origin.
		if (resp != null && !Singleton<PlayerController>.HasInstance)
		{
			Singleton<PlayerController>.InstantiateSingleton(resp.transform);
		}
		Singleton<PlayerController>.instance.Warp(resp == null ? null : resp.transform);
		
		yield return StartCoroutine(PrepareScene());

		if (!isError)
		{
			Hide();
		}
		status = "Loaded.";
		
		// Keys written by ChangeLevel for a location still in development: a stored respawn wins,
		// otherwise the stored scene alone is used.
		if (Storage.HasKey("Teleport") && !string.IsNullOrEmpty(Storage.GetString("Teleport", String.Empty))) 
		{
			var respawn = Reference.GetAsset<SceneObject>(Storage.GetString("Teleport", String.Empty));
			ChangeLevel(respawn.Scene, respawn, false);
		} 
		else if (Storage.HasKey("Teleport.Scene")) 
		{
			var scene = Reference.GetAsset<SceneInfo>(Storage.GetString("Teleport.Scene", String.Empty));
			ChangeLevel(scene, null, false);
		}
		
		StateMachine.StateMachineBehaviour.PauseAll(false);
	}
	
	public static void Restart(bool startNewGame = false) 
	{
		instance.startNewGame = startNewGame;
		// Sets the flag read by Start, then runs Start again as a new coroutine.
		instance.StartCoroutine(instance.Start());
	}
	
	public static void ChangeLocation(LocationInfo location) 
	{
		Preloader.Show();
		Storage.DoRequest(new SROGetLocationInfo(location), Preloader.OnLocationInfo);
	}
	
	/// <summary>
	/// On success it records the location, merges the returned user state and waits for
	/// Storage.isLocationChanged before Game.Reload; on failure it hides the screen and logs.
	/// </summary>
	private static void OnLocationInfo(StorageRequest request)
	{
		if (request.success) 
		{
			Storage.locationUID = ((SROGetLocationInfo)request).location.InstanceUID;
			Storage.AddVars(((SROGetLocationInfo)request).userStateBlock);
			instance.StartCoroutine(instance.WaitLocationChanging());
		} 
		else
		{
			Hide();
			Debug.LogError("Can't get location info for location " + ((SROGetLocationInfo)request).location.InstanceUID);
		}
	}
	
	private IEnumerator WaitLocationChanging()
	{
		while (!Storage.isLocationChanged)
		{
			yield return new WaitForEndOfFrame();
		}
		Game.Reload(true);
	}
		
	protected override void Init()
	{
		Debug.Log("Preloader.Init Begin");
		Debug.LogWarning(Application.temporaryCachePath);
		// Seconds: 60*60*24*7 = 604800, seven days.
		Caching.expirationDelay = 60 * 60 * 24 * 7;
		
		Notifications.Setup();
		
		BankManager.Setup(); 
		
		animator = GetComponentInChildren<Animator>();
		var currentDevice = string.Empty;
		
		if (currentDevice.IndexOf("iPad") > -1) 
		{
			UnityEngine.Object.Destroy(transform.Find("Loading/iPhoneBG").gameObject);
		} 
		else 
		{
			UnityEngine.Object.Destroy(transform.Find("Loading/iPadBG").gameObject);
			var iPhoneImage = transform.Find("Loading/iPhoneBG").gameObject;
			var refRes = GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution;
			// True when the screen is wider than the reference aspect. With a 1024x768 reference
			// and a 2436x1125 screen, 1024*1125/768 = 1500 < 2436. Two black copies are then
			// placed one scaled image width left and right to fill the side bars.
			if (Screen.width > refRes.x * Screen.height / refRes.y) 
			{
				var pos = iPhoneImage.transform.position;
				pos.x -= ((RectTransform)iPhoneImage.transform).rect.width * Screen.height / refRes.y; 
				var leftGo = Instantiate(iPhoneImage);
				leftGo.transform.SetParent(iPhoneImage.transform.parent, false);
				leftGo.transform.position = pos;
				leftGo.GetComponent<UnityEngine.UI.Image>().color = Color.black;
				pos = iPhoneImage.transform.position;
				pos.x += ((RectTransform)iPhoneImage.transform).rect.width * Screen.height / refRes.y; 
				var rightGo = Instantiate(iPhoneImage);
				rightGo.transform.SetParent(iPhoneImage.transform.parent, false);
				rightGo.transform.position = pos;
				rightGo.GetComponent<UnityEngine.UI.Image>().color = Color.black;
			}
		}

		Facebook.Unity.FB.Init(OnInitComplete);

        // Remove downloads
        foreach (var file in Directory.GetFiles(Application.persistentDataPath, "*", SearchOption.AllDirectories))
        {
            var removed = false;
            if (file.Contains("/DownloadedBundles/"))
            {
                removed = true;
                File.Delete(file);
            }

            Debug.LogWarning((removed ? "[removed] " : "[keep] ") + file + (removed ? "" : "(" + (new System.IO.FileInfo(file).Length) + ")"));
        }

        Debug.Log("Preloader.Init End");
	}
	
	private void OnInitComplete() 
	{
        Debug.Log("FB Initialized");
        new SRGetDeepLink().Run();
	}
		
	public void NewGame()
	{
		StartCoroutine(DoNewGame(true));
	}
	
	/// <summary>
	/// Uncommitted storage is first allowed to go idle. GamePreferences is destroyed so that Start
	/// reloads bundles, PlayerPrefs are wiped, storage is reset and scene 0 loads. Restart then
	/// boots with the new-game flag.
	/// </summary>
	IEnumerator DoNewGame(bool startNewGame) 
	{
		Preloader.Show();
		if (!Storage.IsCommit)
		{
			while (!Storage.isIdle)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		
		yield return new WaitForSeconds(1.0f);
		Game.Cleanup();
		Destroy(GamePreferences.instance.gameObject);
		GamePreferences.instance = null;
		PlayerPrefs.DeleteAll();
	
		yield return StartCoroutine(Storage.NewGame());		
		yield return Application.LoadLevelAsync(0);
		
		yield return new WaitForSeconds(1.0f);

		GC.Collect();
		yield return Resources.UnloadUnusedAssets();
		
        Restart(startNewGame);
	}
	
	public void Update() 
	{
		float totalProgress = 1.0f;
		// Averages the two sources: scene 0.5 and bundles 1.0 give 0.75, shown as "75%".
		float progress = (sceneLoadingProgress + AssetBundleManager.Progress) / 2.0f;
		progressText.text = (progress / totalProgress).ToString("0%");
	}
	
	/// <summary>
	/// Does nothing while disconnected. Within the same location the load starts at once. A
	/// location in development outside the editor stores teleport keys, opens the game over window
	/// and commits, and the next Start reads those keys. Otherwise the keys are cleared, the player
	/// is hidden and scene 0 is loaded. Unless skipMap is set, the map window then opens with the
	/// next location.
	/// </summary>
	public static void ChangeLevel(SceneInfo scene, SceneObject respawn = null, bool skipMap = false)
	{
		Debug.Log("Changing level to " + scene.Caption);
		if (Storage.isDisconnected) 
		{
			return;
		}
		
		Storage.Begin();
	
		if (scene.locationUID != Storage.locationUID)
		{
			if (scene.location.inDevelopment && !Application.isEditor)
			{	
				if (respawn == null)
				{
					Storage.SetString("Teleport", String.Empty);
				}
				else 
				{
					Storage.SetString("Teleport", respawn.InstanceUID);
				}
				Storage.SetString("Teleport.Scene", scene.InstanceUID);
				
				GameOverWindow.instance.Open();
				Storage.Commit();
				return;
			}
			
			Storage.DeleteKey("Teleport");
			Storage.DeleteKey("Teleport.Scene");
			
			if (Singleton<PlayerController>.HasInstance)
			{
				Singleton<PlayerController>.instance.gameObject.SetActive(false);
			}
			if (Application.loadedLevel != 0) 
			{
				Application.LoadLevel(0);
			}
			if (!skipMap)
			{
				MapWindow.instance.nextLocation = scene.location;
				MapWindow.instance.Open();
				return;
			}
		}
		
		instance.StartCoroutine(ChangeLevelNow(scene, respawn));
	}
		
	public static IEnumerator ChangeLevelNow(SceneInfo scene, SceneObject respawn = null)
	{
		// Entering a LILOBUS location from another one records the current scene as the last user
		// scene.
		bool needLocationInfo = scene.locationUID != Storage.locationUID;
		if (needLocationInfo && scene.location.type == LocationType.LILOBUS)
		{
			Storage.SetString("sysLastUserSceneUID", ScenePreferences.current.sceneUID);
		}
		
		Show();
		GameInterface.instance.CloseAllWindows();
		GameInterface.instance.RemoveBubbles();
		
		yield return new WaitForSeconds(0.5f);
		AudioManager.instance.StopAll();
		
		if (Singleton<PlayerController>.HasInstance)
		{
			Singleton<PlayerController>.instance.gameObject.SetActive(false);
		}
		
		// Loading the Blank scene before unloading assets lets the old scene's assets be freed.
		Application.LoadLevel("Blank");
		yield return Resources.UnloadUnusedAssets();
		GC.Collect();
		
		Debug.Log("\n\n\nBlank Level Memory\n\n\n");
		
		if (needLocationInfo)
		{
			var request = new SROGetLocationInfo(scene.location);
			// This location skips the server: a local request is marked successful and handled
			// directly.
			if (scene.locationUID == Model.FAIRY_CLASTER_UID) {
				request.success = true;
				OnNewLocationInfo(request);
			} else {
				Storage.DoRequest(new SROGetLocationInfo(scene.location, scene), 
				OnNewLocationInfo);
			}
		}
		else
		{
			instance.StartCoroutine(instance.DoChangeLevel(scene, respawn));
		}
	}

	public IEnumerator DoChangeLevel(SceneInfo scene, SceneObject respawn = null)
	{
		ResetProgress();
		yield return Resources.UnloadUnusedAssets();
		GC.Collect();
		
		yield return new WaitForEndOfFrame();
		
		yield return StartCoroutine(scene.LoadLevel());
		yield return Resources.UnloadUnusedAssets();
		GC.Collect();
		
		// Storage is committed whether or not the scene loaded.
		Storage.Commit();
		if (!scene.LevelLoaded)
		{
			MessageWindow.instance.Show(Model.GetText("gui.disconnect"), Model.GetText("gui.disconnect_title"), 
				MessageWindow.Options.ReloadOnClose);
			yield break;
		}
		
		AssetBundleManager.DeleteUnusedData();
		
		// Without a respawn the scene's default is used; if that is missing too, the player
		// restarts in place.
		if (respawn == null)
		{
			respawn = Reference.GetAsset<SceneObject>(ScenePreferences.current.defaultRespawn);
		}
		if (respawn != null)
		{
			Singleton<PlayerController>.instance.Warp(respawn.targetObject.transform);
		}
		else
		{
			Singleton<PlayerController>.instance.Restart();
		}

		GameInterface.instance.UpdateSocialRequests();
		
		yield return StartCoroutine(PrepareScene());

		if (!Storage.isDisconnected)
		{
			Hide();
		}
	}
	
	IEnumerator PrepareScene()
	{
		 // Only LILOBUS locations get their interface shown and decorations placed.
		 if (Model.Get<LocationInfo>(Storage.locationUID).type == LocationType.LILOBUS)
		{
			LilobusInterface.instance.Show();
			yield return StartCoroutine(LilobusController.PlaceDecorations());
		}
		
		yield break;
	}
	
	private static void OnNewLocationInfo(StorageRequest request) 
	{
		if (request.success) 
		{
			Storage.locationUID = ((SROGetLocationInfo)request).location.InstanceUID;
			Storage.AddVars(((SROGetLocationInfo)request).userStateBlock);
		    // Loads the start scene from the response, not the scene passed to ChangeLevelNow.
		    instance.StartCoroutine(instance.DoChangeLevel(((SROGetLocationInfo)request).startScene));
		} 
		else 
		{
			// On failure storage is committed; the message and hide are skipped when disconnected,
			// leaving the screen up.
			Storage.Commit();
			if (!Storage.isDisconnected)
			{
				Hide();
				MessageWindow.instance.Show(Model.GetText("gui.location_changing_was_blocked_by_server"));
			}
		}
	}
	
	
	/// <summary>
	/// Set by UpdateLevelLoadingProgress, zeroed by ResetProgress, and averaged in Update.
	/// </summary>
	private float sceneLoadingProgress = 0.0f;
	

	public override void DestroySingleton()
	{
		// When asked to destroy itself, the preloader only shows itself.
		Show();
	}
	

	public static void ResetProgress() 
	{
		instance.sceneLoadingProgress = 0.0f;
	}	
	
	public void UpdateLevelLoadingProgress(float progress) 
	{
		sceneLoadingProgress = progress;
	}
	
	/// <summary>
	/// call this method for override current default state of the game on new game
	/// </summary>
	/// <param name="scene">Scene.</param>
	public void SetupCustomStartScene(SceneInfo scene) 
	{
		customStartScene = scene;
		useCustomStartScene = true;
	}

	/// <summary>
	/// In remote mode Start uses this once per SetupCustomStartScene or new game; local mode always
	/// loads it.
	/// </summary>
	private SceneInfo customStartScene = null;
	private bool useCustomStartScene = false;
	
	private static void LogMemory() 
	{
		Reference.LogObjectsInMemmory();
		Reference.LogAssetsInMemory();
		// GetTotalMemory(true) forces a collection first; bytes are divided twice by 1024 to give
		// megabytes.
		Debug.Log("Memory: " + (GC.GetTotalMemory(true) / 1024f / 1024f).ToString("F") + "\n");
		
        // Counts every loaded object by type and every texture by name and size, each listed from
        // the most frequent down.
        Dictionary<Type, int> typeMap = new Dictionary<Type, int>();
        foreach (UnityEngine.Object obj in Resources.FindObjectsOfTypeAll<UnityEngine.Object>())
        {
            Type type = obj.GetType();
            if (typeMap.ContainsKey(type))
            {
                typeMap[type]++;
            }
            else
            {
                typeMap[type] = 1;
            }
        }
        Debug.Log("Num objects by type:\n" + string.Join("\n", typeMap.OrderByDescending(kp => kp.Value).Select(kp => kp.Key + ": " + kp.Value).ToArray()));

        Dictionary<string, int> textureMap = new Dictionary<string, int>();
        foreach (Texture o in Resources.FindObjectsOfTypeAll<Texture>())
        {
            string name = o.name + " " + o.width + "x" + o.height;
            if (textureMap.ContainsKey(name))
            {
                textureMap[name]++;
            }
            else
            {
                textureMap[name] = 1;
            }
        }
        Debug.Log("Num textures by name:\n" + string.Join("\n", textureMap.OrderByDescending(kp => kp.Value).Select(kp => kp.Key + ": " + kp.Value).ToArray()));
	}
}
