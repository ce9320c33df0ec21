// Stand-in for the Unity engine.
using System.Collections.Generic;

namespace UnityEngine
{
	// Casts against the world bounds of the active colliders in the scene. As in the engine, a ray
	// that starts inside a collider does not hit it. Each frame, a trigger and a collider whose bounds
	// begin or cease to overlap get OnTriggerEnter/OnTriggerExit with each other.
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
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
		/// <summary>
		/// Pairs get trigger messages with no Rigidbody here, where Unity sends them only when one
		/// of the pair has a Rigidbody.
		/// </summary>
		internal static void SendTriggers()
		{
			var now = new HashSet<KeyValuePair<Collider, Collider>>();
			var all = new List<Collider>(Colliders(-1));
			foreach (Collider t in all)
				if (t.isTrigger)
					foreach (Collider c in all)
						if (c.gameObject != t.gameObject && !(c.isTrigger && c.GetInstanceID() < t.GetInstanceID()) && t.bounds.Intersects(c.bounds))
							now.Add(new KeyValuePair<Collider, Collider>(t, c));
			foreach (var p in now)
				if (!touching.Contains(p))
					Touch(p, "OnTriggerEnter");
			foreach (var p in touching)
				if (!now.Contains(p))
					Touch(p, "OnTriggerExit");
			touching = now;
		}
		static void Touch(KeyValuePair<Collider, Collider> p, string message)
		{
			if (p.Key != null && p.Value != null)
			{
				p.Key.gameObject.SendMessage(message, p.Value, false);
				p.Value.gameObject.SendMessage(message, p.Key, false);
			}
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
