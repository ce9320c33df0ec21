// Stand-in for the Unity engine: a component on a game object.
using System;

namespace UnityEngine
{
	public partial class Component : Object
	{
		[NonSerialized] GameObject m_GameObject;
		// Set once the engine has sent Awake (Behaviours) or the component was made on a live object.
		[NonSerialized] internal bool m_Awoken;

		public GameObject gameObject { get { return m_GameObject; } internal set { m_GameObject = value; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T>() { var all = GetComponentsInParent<T>(); return all.Length > 0 ? all[0] : default(T); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponentsInParent<T>() { return m_GameObject.GetComponentsInParent<T>(); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, null, false); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value, true); }
	}
}
