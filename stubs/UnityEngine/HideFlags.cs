// Stand-in for the Unity engine: object hide flags.

namespace UnityEngine
{
	public enum HideFlags
	{
		HideInHierarchy,
		HideInInspector,
	}
}
