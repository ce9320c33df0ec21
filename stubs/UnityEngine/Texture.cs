// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class Texture : Object
	{
		public int anisoLevel;
		public FilterMode filterMode;
		public int height;
		public int width;
	}
}
