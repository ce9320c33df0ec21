/*
 * Describes a scene within a location, deriving editor and bundle paths from the location and
 * scene names. A static field holds the last loaded SceneInfo. LoadLevel clears that field, loads
 * the location's bundles and then the scene, and sets the field again only on success, reporting
 * progress to the Preloader.
 */
using AssetBundles;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SceneInfo : RefLocationInfo {
	public string BundledScenePath {get{ return "Assets/Devel/BuildedContent/Scenes/" + BundledSceneName + ".unity"; }}
	public string ProductionScenePath {get{ return "Assets/Devel/BuildedContent/Scenes/" + SceneName + ".unity"; }}
	public string ScenePath {get{ return "Assets/Scenes/" + location.OriginalName + "/" + SceneName  + ".unity"; }}
	
	public new string name {get{Debug.LogError("Name is meaningless in SceneInfo, use OriginalName, SceneName or BundledSceneName instead"); return null;}}
	/// <summary>
	/// With location Harbor and scene Dock, this gives Harbor.Dock, while BundledSceneName gives
	/// Harbor__Dock.
	/// </summary>
	public string SceneName {get{ return location.OriginalName + "." + OriginalName; }}
	public string BundledSceneName {get{ return location.OriginalName + "__" + OriginalName; }}

	private static SceneInfo _currentLoadedScene;
	public static SceneInfo current{get{ return _currentLoadedScene; }}

    /// <summary>
    /// True whenever any scene has finished loading, not necessarily this one.
    /// </summary>
    public bool LevelLoaded {get {return (_currentLoadedScene != null); }}

    public override string Caption {
        get {
            return OriginalName + " at " + location.Caption;
        }
    }


    internal IEnumerator LoadLevel() {
        Debug.Log("Start loading scene " + SceneName + "(" + InstanceUID + ")");

		if(_currentLoadedScene != null) {
			// The previous location's bundles are unloaded only when moving to a different
			// location that is not flagged isLilobus.
			if(!location.isLilobus && _currentLoadedScene.location != location) {
				_currentLoadedScene.location.UnloadBundles();
			}
			_currentLoadedScene = null;
		}

		RemoteStatistic.LoadingSceneStart(SceneName);
		Preloader.instance.UpdateLevelLoadingProgress(0);
		Debug.Log("Total number of levels before loading bundle: " + Application.levelCount);
        yield return Scheduler.instance.StartCoroutine(location.LoadLocationBundles());
		if(AssetBundleManager.HasErrors) {
			Debug.LogError("Error loading bundles:\n" + AssetBundleManager.ErrorMessages);
			AssetBundleManager.ClearErrors();
			// On bundle errors the current scene stays null and the scene itself is not loaded.
			yield break;
		}
		Debug.Log("Total number of levels: " + Application.levelCount);

		AsyncOperation loader = Application.LoadLevelAsync(BundledSceneName);
		while (!loader.isDone) {
			// Scene progress fills the upper half of the bar: a loader progress of 0.4 shows as
			// 0.7.
			Preloader.instance.UpdateLevelLoadingProgress(0.5f + loader.progress * 0.5f);
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		Preloader.instance.UpdateLevelLoadingProgress(1);
		_currentLoadedScene = this;
		RemoteStatistic.LoadingSceneFinish(SceneName);
        Debug.Log("Done loading scene " + SceneName);
	}


}
