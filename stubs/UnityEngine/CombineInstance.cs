// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}
}
