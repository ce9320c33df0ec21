// Stand-in for the Unity engine.

namespace UnityEngine
{
	public enum FilterMode
	{
		Bilinear = 1,
	}
}
