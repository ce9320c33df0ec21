// Stand-in for the Unity engine: the base of every engine object, Instantiate and Destroy.
using System;
using System.Linq;

namespace UnityEngine
{
	public partial class Object
	{
		static int lastId;
		[NonSerialized] readonly int m_InstanceID = System.Threading.Interlocked.Increment(ref lastId);
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] string m_Name;

		public HideFlags hideFlags { get; set; }

		public string name
		{
			get { var c = this as Component; return (object)c != null && (object)c.gameObject != null ? c.gameObject.name : m_Name; }
			set { var c = this as Component; if ((object)c != null && (object)c.gameObject != null) c.gameObject.name = value; else m_Name = value; }
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if ((object)obj != null) Engine.DestroyLater(obj, t); }
		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? ((Component)target).gameObject;
			// For a child object this marks its root, where Unity only warns that
			// DontDestroyOnLoad works on root objects.
			go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		// The first active object of the scene of that type (a game object or a component).
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var g in GameObject.Scene())
				if (g.activeInHierarchy)
					foreach (var o in g.components.Prepend<Object>(g))
						if (o is T)
							return (T)o;
			return null;
		}

		public int GetInstanceID() { return m_InstanceID; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Engine.Instantiate(original, t => { t.position = position; t.rotation = rotation; });
		}

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

		// A destroyed object compares equal to null, like Unity's.
		public static bool operator ==(Object x, Object y)
		{
			if ((object)x == null || (object)y == null) return IsNull(x) && IsNull(y);
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
	}
}
