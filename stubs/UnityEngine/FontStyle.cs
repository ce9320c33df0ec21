// Stand-in for the Unity engine.

namespace UnityEngine
{
	public enum FontStyle
	{
		Bold = 1,
	}
}
