// Stand-in for the Unity engine.

namespace UnityEngine
{
	// No pixels; a blank one lies on a blank 1x1 texture.
	public partial class Sprite : Object
	{
		Sprite()
		{
			texture = new Texture2D(1, 1);
			rect = textureRect = new Rect(0f, 0f, 1f, 1f);
		}
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }
		public Rect textureRect { get; private set; }
		// As the engine, no sprite comes from an empty rect.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return rect.width > 0 && rect.height > 0 ? new Sprite { texture = texture, rect = rect, textureRect = rect } : null; }
	}
}
