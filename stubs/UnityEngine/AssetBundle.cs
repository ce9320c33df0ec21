// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class AssetBundle : Object
	{
		public bool Contains(string name) { throw new NotImplementedException(); }
		public string[] GetAllAssetNames() { throw new NotImplementedException(); }
		public string[] GetAllScenePaths() { throw new NotImplementedException(); }
		public T[] LoadAllAssets<T>() { throw new NotImplementedException(); }
		public T LoadAsset<T>(string name) where T : Object { throw new NotImplementedException(); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { throw new NotImplementedException(); }
		public void Unload(bool unloadAllLoadedObjects) { throw new NotImplementedException(); }
	}
}
