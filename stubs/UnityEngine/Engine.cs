// Stand-in for the Unity engine: the scene, the frame loop, the life-cycle messages and coroutines.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static bool inEndOfFrame;

		// Raised at the start of each frame, after the time has advanced.
		public static event Action frameStarted;

		// The live root objects of the scene (DontDestroyOnLoad ones included), in order.
		public static GameObject[] RootObjects { get { return roots.ToArray(); } }

		// Runs one frame: Start, Update, coroutines, LateUpdate, destroys, OnGUI, end-of-frame coroutines.
		public static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			frameStarted?.Invoke();
			var list = LiveBehaviours();
			foreach (var b in list)
				if (b.m_OnEnabled && !b.m_Started)
				{
					b.m_Started = true;
					Send(b, "Start");
				}
			foreach (var b in list)
				if (b.m_OnEnabled && b.m_Started)
					Send(b, "Update");
			RunCoroutines();
			foreach (var b in LiveBehaviours())
				if (b.m_OnEnabled && b.m_Started)
					Send(b, "LateUpdate");
			DestroyPending();
			GUI.boxes.Clear();
			foreach (var b in LiveBehaviours())
				if (b.m_OnEnabled && b.m_Started)
					Send(b, "OnGUI");
			inEndOfFrame = true;
			RunCoroutines();
			inEndOfFrame = false;
			DestroyPending();
		}

		// Destroys every object, DontDestroyOnLoad ones too (and any an OnDestroy makes), and resets time, coroutines and pending destroys.
		public static void Reset()
		{
			while (roots.Count > 0)
			{
				var r = roots[0];
				DestroyNow(r);
				roots.Remove(r);
			}
			coroutines.Clear();
			pendingDestroys.Clear();
			Time.Reset();
		}

		// Destroys the scene's objects except the DontDestroyOnLoad ones (loading a level).
		public static void UnloadScene()
		{
			foreach (var r in roots.ToArray())
				if (!r.m_DontDestroyOnLoad)
					DestroyNow(r);
		}

		static List<Behaviour> LiveBehaviours()
		{
			var list = new List<Behaviour>();
			foreach (var g in GameObject.Scene())
				if (g.activeInHierarchy)
					list.AddRange(g.components.OfType<Behaviour>());
			return list;
		}

		internal static bool Live(GameObject go) { return !go.m_IsAsset && !go.m_Destroyed && go.activeInHierarchy; }

		// Brings the life-cycle state of an object's tree in line with its active state: Awake, OnEnable, OnDisable.
		internal static void Refresh(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				Refresh(c);
			foreach (var t in go.transform.children.ToArray())
				Refresh(t.gameObject);
		}

		internal static void Refresh(Component c)
		{
			var b = c as Behaviour;
			if ((object)b == null || b.m_Destroyed)
				return;
			var live = Live(b.gameObject);
			if (live && !b.m_Awoken)
			{
				b.m_Awoken = true;
				Send(b, "Awake");
			}
			live = Live(b.gameObject) && !b.m_Destroyed;
			if (live && b.enabled && !b.m_OnEnabled)
			{
				b.m_OnEnabled = true;
				Send(b, "OnEnable");
			}
			else if (!(live && b.enabled) && b.m_OnEnabled)
			{
				b.m_OnEnabled = false;
				Send(b, "OnDisable");
			}
			if (!live)
				StopCoroutines(b);
		}

		static readonly ConcurrentDictionary<KeyValuePair<Type, string>, MethodInfo[]> methods = new ConcurrentDictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		// The methods of that name in a type and its bases, any access level, the most derived first.
		static MethodInfo[] Methods(Type type, string name)
		{
			return methods.GetOrAdd(new KeyValuePair<Type, string>(type, name), k =>
			{
				var list = new List<MethodInfo>();
				for (var t = k.Key; t != null; t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == k.Value && m.GetParameters().Length <= 1 && !m.IsAbstract));
				return list.ToArray();
			});
		}

		// Sends a life-cycle message: calls the method of that name with no parameter, if there is one.
		internal static bool Send(object target, string name)
		{
			return Call(target, Methods(target.GetType(), name).FirstOrDefault(m => m.GetParameters().Length == 0), null);
		}

		// SendMessage: the method of that name taking the value, or taking nothing.
		internal static bool Send(object target, string name, object value)
		{
			var all = Methods(target.GetType(), name);
			var m = all.FirstOrDefault(x => x.GetParameters().Length == (value == null ? 0 : 1)) ?? all.FirstOrDefault();
			return Call(target, m, m != null && m.GetParameters().Length == 1 ? new[] { value } : null);
		}

		// A method returning IEnumerator runs as a coroutine; exceptions are logged, as the engine does.
		static bool Call(object target, MethodInfo m, object[] args)
		{
			if (m == null)
				return false;
			try
			{
				var r = m.Invoke(target, args);
				var mb = target as MonoBehaviour;
				if (r is IEnumerator && (object)mb != null)
					mb.StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		internal static void DestroyLater(Object obj, float t)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, t > 0f ? Time.time + t : float.MinValue));
		}

		static void DestroyPending()
		{
			var due = pendingDestroys.Where(p => p.Value <= Time.time).ToList();
			pendingDestroys.RemoveAll(p => due.Contains(p));
			foreach (var p in due)
				DestroyNow(p.Key);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
				return;
			var go = obj as GameObject;
			var c = obj as Component;
			if ((object)go != null)
			{
				var all = go.GetComponentsInChildren<Component>(true);
				foreach (var b in all.OfType<Behaviour>())
					if (b.m_OnEnabled)
					{
						b.m_OnEnabled = false;
						Send(b, "OnDisable");
					}
				foreach (var x in all)
					if (x.m_Awoken)
						Send(x, "OnDestroy");
				foreach (var x in all)
				{
					StopCoroutines(x);
					x.m_Destroyed = x.gameObject.m_Destroyed = true;
				}
				if ((object)go.transform.m_Parent != null)
					go.transform.m_Parent.children.Remove(go.transform);
				roots.Remove(go);
			}
			else if ((object)c != null)
			{
				var b = c as Behaviour;
				if ((object)b != null && b.m_OnEnabled)
				{
					b.m_OnEnabled = false;
					Send(b, "OnDisable");
				}
				if (c.m_Awoken)
					Send(c, "OnDestroy");
				StopCoroutines(c);
				c.m_Destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
			{
				if (obj is ScriptableObject)
				{
					Send(obj, "OnDisable");
					Send(obj, "OnDestroy");
				}
				obj.m_Destroyed = true;
			}
		}

		// A copy of a game object's tree (or of a component's object, giving the copy's component, or of
		// any other object) with the serialized field values; references into the copied tree point to the copy.
		internal static Object Instantiate(Object original, Action<Transform> place)
		{
			if ((object)original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var c = original as Component;
			var go = (object)c != null ? c.gameObject : original as GameObject;
			if ((object)go == null)
			{
				var copy = (Object)Serializer.New(original.GetType());
				map[original] = copy;
				Serializer.CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				var so = copy as ScriptableObject;
				if ((object)so != null)
					so.Awaken();
				return copy;
			}
			var root = CopyTree(go, map);
			foreach (var p in map)
				if (p.Key is Component)
					Serializer.CopyFields(p.Key, p.Value, map);
			root.name = go.name + "(Clone)";
			foreach (var g in map.Values.OfType<GameObject>())
				g.m_IsAsset = false;
			roots.Add(root);
			if (place != null)
				place(root.transform);
			Refresh(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject go, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(go.name, true);
			copy.SetActive(go.activeSelf);
			copy.tag = go.tag;
			copy.layer = go.layer;
			map[go] = copy;
			foreach (var c in go.components)
			{
				var n = (Component)Serializer.New(c.GetType());
				copy.Attach(n);
				map[c] = n;
			}
			foreach (var t in go.transform.children)
			{
				var ct = CopyTree(t.gameObject, map).transform;
				ct.m_Parent = copy.transform;
				copy.transform.children.Add(ct);
			}
			return copy;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void StopCoroutines(Component owner)
		{
			foreach (var c in coroutines)
				if (c.owner == (object)owner)
					c.done = true;
		}

		// Runs the coroutine to its next yield and notes what it waits for.
		static void Advance(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (c.done)
				return;
			if (!more)
			{
				c.done = true;
				foreach (var w in coroutines.ToArray())
					if (!w.done && w.wait == c)
						Advance(w);
				return;
			}
			var y = c.routine.Current;
			c.wait = null;
			c.until = 0f;
			c.endOfFrame = y is WaitForEndOfFrame;
			c.frame = Time.frameCount + (c.endOfFrame && !inEndOfFrame ? 0 : 1);
			if (y is WaitForSeconds)
				c.until = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is IEnumerator)
				c.wait = StartCoroutine(c.owner, (IEnumerator)y);
			else if (y is Coroutine || y is AsyncOperation || y is WWW)
				c.wait = y;
		}

		static bool Done(object wait)
		{
			var c = wait as Coroutine;
			if (c != null)
				return c.done;
			var a = wait as AsyncOperation;
			return a != null ? a.isDone : ((WWW)wait).isDone;
		}

		static void RunCoroutines()
		{
			foreach (var c in coroutines.ToArray())
				if (!c.done && c.endOfFrame == inEndOfFrame && c.frame <= Time.frameCount && c.until <= Time.time && (c.wait == null || Done(c.wait)))
					Advance(c);
			coroutines.RemoveAll(c => c.done);
		}
	}
}
