// Stand-in for the Unity engine.

namespace UnityEngine
{
	// No pixels; a missing sprite asset is a blank one with the asked name on a blank texture.
	public partial class Sprite : Object
	{
		public Sprite(string name, int width = 1, int height = 1)
		{
			this.name = name;
			texture = new Texture2D(width, height) { name = name };
			rect = textureRect = new Rect(0f, 0f, width, height);
		}
		Sprite() { }
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }
		public Rect textureRect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, textureRect = rect }; }
	}
}
