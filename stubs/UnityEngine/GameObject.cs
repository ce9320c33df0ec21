// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		public GameObject() { throw new NotImplementedException(); }
		public GameObject(string name) { throw new NotImplementedException(); }
		public bool activeInHierarchy { get; }
		public bool activeSelf { get; }
		public GameObject gameObject { get; }
		public int layer { get; set; }
		public string tag { get; set; }
		public Transform transform { get; }
		public T AddComponent<T>() where T : Component { throw new NotImplementedException(); }
		public static GameObject Find(string name) { throw new NotImplementedException(); }
		public static GameObject FindGameObjectWithTag(string tag) { throw new NotImplementedException(); }
		public static GameObject FindWithTag(string tag) { throw new NotImplementedException(); }
		public T GetComponent<T>() { throw new NotImplementedException(); }
		public T GetComponentInChildren<T>() { throw new NotImplementedException(); }
		public T[] GetComponents<T>() { throw new NotImplementedException(); }
		public T[] GetComponentsInChildren<T>() { throw new NotImplementedException(); }
		public void SetActive(bool value) { throw new NotImplementedException(); }
	}
}
