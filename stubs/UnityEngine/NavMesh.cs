// Stand-in for the Unity engine.

namespace UnityEngine
{
	// The whole world is walkable but for the boxes of enabled carving obstacles: a point in one is
	// off the mesh and a path to it is partial; every other path is the straight line.
	public static partial class NavMesh
	{
		public const int AllAreas = -1;
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.corners = new[] { sourcePosition, targetPosition };
			path.status = Carved(targetPosition) ? NavMeshPathStatus.PathPartial : NavMeshPathStatus.PathComplete;
			return true;
		}
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return !Carved(sourcePosition);
		}
		static bool Carved(Vector3 point)
		{
			foreach (var g in GameObject.Scene()) {
				var o = g.GetComponent<NavMeshObstacle>();
				if (o != null && o.carving && o.isActiveAndEnabled && new Bounds(g.transform.position, o.size).Contains(point))
					return true;
			}
			return false;
		}
	}
}
