// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial struct Plane
	{
		public Plane(Vector3 inNormal, Vector3 inPoint) : this() { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public bool Raycast(Ray ray, out float enter)
		{
			float along = Vector3.Dot(ray.direction, normal);
			if (Mathf.Abs(along) < 1E-06f)
			{
				enter = 0f;
				return false;
			}
			enter = (-Vector3.Dot(ray.origin, normal) - distance) / along;
			return enter > 0f;
		}
	}
}
