// Stand-in for the Unity engine.

namespace UnityEngine
{
	// No pixels; a missing texture asset is a blank 1x1 one with the asked name.
	public partial class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(string name) : this(1, 1) { this.name = name; }
	}
}
