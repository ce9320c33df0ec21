// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class RenderSettings
	{
		public static Color ambientLight;
	}
}
