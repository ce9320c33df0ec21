// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public int tapCount { get; set; }
	}
}
