// Stand-in for the Unity engine.

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Linear = 1,
	}
}
