// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}
}
