// Stand-in for the Unity engine.

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		W = 119,
	}
}
