// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}
}
