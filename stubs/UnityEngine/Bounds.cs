// Stand-in for the Unity engine.

namespace UnityEngine
{
	public partial struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size) : this() { this.center = center; extents = size * 0.5f; }
		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}
		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
		public void Encapsulate(Bounds bounds) { Encapsulate(bounds.min); Encapsulate(bounds.max); }
		public bool Intersects(Bounds bounds)
		{
			Vector3 a = min, b = max, c = bounds.min, d = bounds.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}
		public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }
	}
}
