// Stand-in for the Unity engine.

namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		Default = 7,
	}
}
