// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class NavMeshObstacle : Behaviour
	{
		public Vector3 size = Vector3.one;
		public bool carving;
	}
}
