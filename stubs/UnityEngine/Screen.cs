// Stand-in for the Unity engine.

namespace UnityEngine
{
	// The host or a test sets the screen size.
	public static partial class Screen
	{
		public static int height { get; set; } = 720;
		public static int width { get; set; } = 1280;
	}
}
