// Stand-in for the Unity engine.

namespace UnityEngine
{
	public enum NavMeshPathStatus
	{
		PathComplete,
		PathPartial,
	}
}
