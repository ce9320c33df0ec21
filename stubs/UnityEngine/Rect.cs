// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial struct Rect
	{
		public Rect(float x, float y, float width, float height) : this() { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float height { get; set; }
		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
		public float width { get; set; }
		public float x { get; set; }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float xMin { get { return x; } set { float m = xMax; x = value; width = m - x; } }
		public float y { get; set; }
		public float yMax { get { return y + height; } set { height = value - y; } }
		public float yMin { get { return y; } set { float m = yMax; y = value; height = m - y; } }
	}
}
