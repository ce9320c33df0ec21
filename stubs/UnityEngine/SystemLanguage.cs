// Stand-in for the Unity engine.

namespace UnityEngine
{
	public enum SystemLanguage
	{
		English = 10,
		Russian = 30,
		Unknown = 42,
	}
}
