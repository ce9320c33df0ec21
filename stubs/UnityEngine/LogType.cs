// Stand-in for the Unity engine: log message types.

namespace UnityEngine
{
	public enum LogType
	{
		Assert,
		Error,
		Exception,
		Log,
		Warning,
	}
}
