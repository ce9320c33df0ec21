/*
 * Tears down game-wide state: Cleanup and Reload both fire OnDestroySingleton and destroy the
 * cut-scene controller, but only when a handler is subscribed; Cleanup also unloads all asset
 * bundles.
 */
using UnityEngine;

public class Game
{
    public static event EventDestroySingleton OnDestroySingleton;

    public static string AppVersion {
        get {
            return Application.version;
        }
    }

    public static void Cleanup()
    {
        if (OnDestroySingleton != null)
        {
            OnDestroySingleton();
			CutSceneController.Destroy();
		}
		AssetBundles.AssetBundleManager.UnloadAllBundles();
	}

	/// <summary>
	/// After requesting scene 0, Reload resets Config, reloads Storage and restarts the Preloader.
	/// </summary>
	public static void Reload(bool isLoadingSave = false)
	{
		Application.LoadLevel(0);
		if (OnDestroySingleton != null)
		{
			OnDestroySingleton();
			CutSceneController.Destroy();
		}
		Config.ResetInstance();
		Storage.Reload (isLoadingSave);

		Preloader.Restart(false);
	}
}
