/*
 * Looks up asset-reference objects by uid through the bundle manager and logs an error when none
 * is found. GetAsset returns the wrapped asset cast to the requested type.
 */
using System;
using UnityEngine;

public class AssetReferenceInfo : ScriptableObject
{
	public UnityEngine.Object asset;
	public bool useLocationBundle;

	public static AssetReferenceInfo GetInfo(string uid)
	{
        AssetReferenceInfo resultObject = AssetBundles.AssetBundleManager.LoadAssetReferenceObject(uid);

		if (resultObject == null)
			Debug.LogError("No custom asset found: " + uid);

		return resultObject;
	}

	public static T GetAsset<T>(string uid) where T : UnityEngine.Object
	{
		AssetReferenceInfo info = GetInfo(uid);
		// If the stored asset is not a T, the `as` cast yields null instead of throwing.
		return info == null ? null : info.asset as T;
	}

	public static void Dispose(string uid)
	{
		AssetReferenceInfo info = GetInfo(uid);
		AssetBundles.AssetBundleManager.UnloadAssetReferenceObject(info);
	}

	public void Unload()
	{
		// A bundle is unloaded here only when the flag is set, and it is found by this object's
		// name.
		if (useLocationBundle)
		{
			AssetBundles.AssetBundleManager.UnloadBundleForAssetReference(name);
		}
	}
}
