// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) : this() { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 origin { get; set; }
		/// <summary>
		/// Unlike Unity, setting this stores the vector without normalizing it.
		/// </summary>
		public Vector3 direction { get; set; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}
}
