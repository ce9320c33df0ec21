// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.format = format; }
		public RenderTextureFormat format;
		public bool generateMips;
		public bool useMipMap;
		public bool Create() { return true; }
		/// <summary>
		/// Always a new texture here; Unity reuses pooled ones.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return new RenderTexture(width, height, depthBuffer, format); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}
}
