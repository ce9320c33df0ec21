// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { throw new NotImplementedException(); }
		public RenderTextureFormat format { get; set; }
		public bool generateMips { get; set; }
		public bool useMipMap { get; set; }
		public bool Create() { throw new NotImplementedException(); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { throw new NotImplementedException(); }
		public static void ReleaseTemporary(RenderTexture temp) { throw new NotImplementedException(); }
	}
}
