// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}
}
