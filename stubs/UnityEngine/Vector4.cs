// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;
	}
}
