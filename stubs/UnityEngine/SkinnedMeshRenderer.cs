// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public override Bounds bounds { get { return WorldBounds(sharedMesh); } }
		/// <summary>
		/// Copies unposed vertices; Unity bakes the skinned pose.
		/// </summary>
		public void BakeMesh(Mesh mesh) { mesh.vertices = sharedMesh != null ? (Vector3[])sharedMesh.vertices.Clone() : new Vector3[0]; }
	}
}
