// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial class Collider : Component
	{
		static Collider() { Engine.frameStarted += Physics.SendTriggers; }
		/// <summary>
		/// A point-sized box at the transform, not the collider's shape as in Unity.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool isTrigger;
	}
}
