// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Resources
	{
		public static T[] FindObjectsOfTypeAll<T>() { throw new NotImplementedException(); }
		public static T Load<T>(string path) where T : Object { throw new NotImplementedException(); }
		public static void UnloadAsset(Object assetToUnload) { throw new NotImplementedException(); }
		public static AsyncOperation UnloadUnusedAssets() { throw new NotImplementedException(); }
	}
}
