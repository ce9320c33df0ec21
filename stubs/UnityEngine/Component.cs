// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class Component : Object
	{
		public GameObject gameObject { get; }
		public Transform transform { get; }
		public T GetComponent<T>() { throw new NotImplementedException(); }
		public Component GetComponent(Type type) { throw new NotImplementedException(); }
		public T GetComponentInChildren<T>() { throw new NotImplementedException(); }
		public T GetComponentInParent<T>() { throw new NotImplementedException(); }
		public T[] GetComponents<T>() { throw new NotImplementedException(); }
		public T[] GetComponentsInChildren<T>() { throw new NotImplementedException(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { throw new NotImplementedException(); }
		public T[] GetComponentsInParent<T>() { throw new NotImplementedException(); }
		public void SendMessage(string methodName, SendMessageOptions options) { throw new NotImplementedException(); }
		public void SendMessage(string methodName, object value) { throw new NotImplementedException(); }
	}
}
