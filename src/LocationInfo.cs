/*
 * Describes a location: its start scene, grind item, quest, type and order. It loads and unloads
 * the location's asset bundles by OriginalName. A bundlesLoaded flag skips repeated loads until
 * the bundles are unloaded.
 */
using AssetBundles;
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LocationInfo : SpriteInfo
{
    [ReadOnlyReference]
    public string startSceneUID = string.Empty;
    public int grindItemID;
    public bool inDevelopment;
    public string[] customAssetUids;
    public LocationType type;
    private Quest _quest;
    public int orderNumber;
    
    /// <summary>
    /// A grindItemID of 0 means there is no grind item, so the property gives null.
    /// </summary>
    public GrindMapItemInfo grindMapItemInfo
    {
        get { return grindItemID != 0 ? Model.Get<GrindMapItemInfo>((uint)grindItemID) : null; }
    }

    public SceneInfo startScene
    {
        get { return Reference.GetAsset(startSceneUID) as SceneInfo; }
    }

    public bool isLilobus {
        get
        {
            return this.type == LocationType.LILOBUS;
        }
    }

    public Quest quest 
	{
 		get
		{
			if (_quest != null)
			{
				return _quest;
			}

            // The quest asset's UID is this location's instanceUID plus ".quest"; the result is
            // cached.
            _quest = Reference.GetAsset<Quest>(instanceUID + ".quest");
			return _quest;
		}
	}

    bool bundlesLoaded = false;
    /// <summary>
    /// Runs the load on the Scheduler's coroutine. The flag is set only when AssetBundleManager
    /// reports no errors, so a failed load is attempted again on the next call.
    /// </summary>
    internal IEnumerator LoadLocationBundles()
    {
        if (bundlesLoaded)
        {
            yield break;
        }

        yield return Singleton<Scheduler>.instance.StartCoroutine(AssetBundleManager.LoadLocationBundles(OriginalName, true));
        bundlesLoaded = !AssetBundleManager.HasErrors;
    }

    public void UnloadBundles()
    {
        Debug.LogWarning("Lcation type = " + type + ", " + InstanceUID);
        // LILOBUS locations keep their bundles, and bundlesLoaded stays as it is.
        if (isLilobus) return;
        AssetBundleManager.UnloadLocationBundles(OriginalName);
        bundlesLoaded = false;
    }
}
