// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class WWW : IDisposable
	{
		public WWW(string url) { throw new NotImplementedException(); }
		public WWW(string url, WWWForm form) { throw new NotImplementedException(); }
		public WWW(string url, byte[] postData) { throw new NotImplementedException(); }
		public AssetBundle assetBundle { get; }
		public byte[] bytes { get; }
		public string error { get; }
		public bool isDone { get; }
		public float progress { get; }
		public Texture2D texture { get; }
		public void Dispose() { throw new NotImplementedException(); }
		public static string EscapeURL(string s) { throw new NotImplementedException(); }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { throw new NotImplementedException(); }
	}
}
