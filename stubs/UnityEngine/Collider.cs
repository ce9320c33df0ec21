// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class Collider : Component
	{
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool isTrigger;
	}
}
