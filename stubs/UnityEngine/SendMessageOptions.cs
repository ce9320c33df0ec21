// Stand-in for the Unity engine: SendMessage options.

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		DontRequireReceiver,
	}
}
