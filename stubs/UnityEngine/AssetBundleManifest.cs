// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class AssetBundleManifest : Object
	{
		public string[] GetAllAssetBundles() { throw new NotImplementedException(); }
		public string[] GetAllAssetBundlesWithVariant() { throw new NotImplementedException(); }
		public string[] GetAllDependencies(string assetBundleName) { throw new NotImplementedException(); }
		public Hash128 GetAssetBundleHash(string assetBundleName) { throw new NotImplementedException(); }
	}
}
