// Stand-in for the Unity engine: the game object, its components and active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool m_IsAsset;
		[NonSerialized] internal bool m_DontDestroyOnLoad;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_IsAsset = asset;
			activeSelf = true;
			tag = "Untagged";
			Attach(new Transform());
			if (!asset)
				Engine.roots.Add(this);
		}

		// An asset (a prefab's object): outside the scene, it gets no life-cycle calls until instantiated.
		internal static GameObject CreateAsset(string name) { return new GameObject(name, true); }

		public bool activeSelf { get; private set; }
		public bool activeInHierarchy { get { return activeSelf && ((object)transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get; set; }
		public Transform transform { get; private set; }

		internal void Attach(Component c)
		{
			c.gameObject = this;
			var t = c as Transform;
			if ((object)t == null)
				components.Add(c);
			else if ((object)transform == null)
				components.Insert(0, transform = t);
			else
			{
				// A RectTransform replaces the plain Transform, taking over its place in the hierarchy.
				var old = transform;
				t.children.AddRange(old.children);
				foreach (var ch in t.children)
					ch.m_Parent = t;
				t.m_Parent = old.m_Parent;
				if ((object)t.m_Parent != null)
					t.m_Parent.children[t.m_Parent.children.IndexOf(old)] = t;
				t.localPosition = old.localPosition;
				t.localRotation = old.localRotation;
				t.localScale = old.localScale;
				components[0] = transform = t;
				old.m_Destroyed = true;
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type) && type.IsInstanceOfType(transform))
				return transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if ((object)GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			var c = (Component)Serializer.New(type);
			Attach(c);
			Engine.Refresh(this);
			return c;
		}

		static IEnumerable<GameObject> All(GameObject go)
		{
			yield return go;
			foreach (var c in go.transform.children.ToArray())
				foreach (var g in All(c.gameObject))
					yield return g;
		}

		internal static IEnumerable<GameObject> Scene()
		{
			foreach (var r in Engine.roots.ToArray())
				foreach (var g in All(r))
					yield return g;
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var path = name.TrimStart('/') + "/";
				var i = path.IndexOf('/');
				foreach (var r in Engine.roots)
				{
					var t = r.name == path.Substring(0, i) ? r.transform.Find(path.Substring(i + 1).TrimEnd('/')) : null;
					if ((object)t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				return null;
			}
			foreach (var g in Scene())
				if (g.name == name && g.activeInHierarchy)
					return g;
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws a
		/// UnityException for a tag missing from the tag list.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

		public static GameObject FindWithTag(string tag)
		{
			foreach (var g in Scene())
				if (g.tag == tag && g.activeInHierarchy)
					return g;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in components)
				if (c is T)
					list.Add((T)(object)c);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		internal T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			if (includeInactive || activeInHierarchy)
				Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			list.AddRange(go.GetComponents<T>());
			foreach (var c in go.transform.children)
				if (includeInactive || c.gameObject.activeSelf)
					Collect(c.gameObject, includeInactive, list);
		}

		internal T[] GetComponentsInParent<T>()
		{
			var list = new List<T>();
			for (var t = transform; (object)t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy)
					list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value)
				return;
			activeSelf = value;
			Engine.Refresh(this);
		}

		// Calls the named method on every behaviour of an active object, by reflection.
		internal void SendMessage(string methodName, object value, bool requireReceiver)
		{
			if (!activeInHierarchy)
				return;
			var any = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour)
					any |= Engine.Send(c, methodName, value);
			if (!any && requireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
