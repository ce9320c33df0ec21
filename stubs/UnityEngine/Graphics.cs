// Stand-in for the Unity engine.

namespace UnityEngine
{
	public static partial class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
	}
}
