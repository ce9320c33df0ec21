// Stand-in for the Unity engine.
using System.Collections.Generic;

namespace UnityEngine
{
	// Casts against the world bounds of the active colliders in the scene. As in the engine, a ray
	// that starts inside a collider does not hit it.
	public static partial class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		static IEnumerable<Collider> Colliders(int layerMask)
		{
			foreach (GameObject root in Engine.RootObjects)
				foreach (Collider c in root.GetComponentsInChildren<Collider>())
					if ((layerMask & 1 << c.gameObject.layer) != 0)
						yield return c;
		}
		static bool Hit(Ray ray, Bounds b, out float distance)
		{
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			Vector3 lo = b.min, hi = b.max;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Mathf.Abs(d) < 1E-08f)
				{
					if (o < lo[i] || o > hi[i])
						exit = float.NegativeInfinity;
					continue;
				}
				float t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
				enter = Mathf.Max(enter, Mathf.Min(t1, t2));
				exit = Mathf.Min(exit, Mathf.Max(t1, t2));
			}
			distance = enter;
			return enter >= 0f && enter <= exit;
		}
		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			foreach (Collider c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				if ((Vector3.Min(Vector3.Max(position, b.min), b.max) - position).sqrMagnitude <= radius * radius)
					return true;
			}
			return false;
		}
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask) { return Raycast(start, end - start, (end - start).magnitude, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Cast(new Ray(origin, direction), maxDistance, layerMask).Count > 0; }
		public static RaycastHit[] RaycastAll(Ray ray) { return Cast(ray, float.PositiveInfinity, DefaultRaycastLayers).ToArray(); }
		static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			float d;
			foreach (Collider c in Colliders(layerMask))
				if (Hit(ray, c.bounds, out d) && d <= maxDistance)
					hits.Add(new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c });
			return hits;
		}
	}
}
