// Stand-in for the Unity engine.

namespace UnityEngine
{
	// No pixels; a blank one is 1x1.
	public partial class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		Texture2D() : this(1, 1) { }
	}
}
