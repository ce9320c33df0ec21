// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		public int childCount { get; }
		public Vector3 localEulerAngles { get; set; }
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 localScale { get; set; }
		public Matrix4x4 localToWorldMatrix { get; }
		public Vector3 lossyScale { get; }
		public Transform parent { get; set; }
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; }
		public Matrix4x4 worldToLocalMatrix { get; }
		public Transform Find(string name) { throw new NotImplementedException(); }
		public Transform FindChild(string name) { throw new NotImplementedException(); }
		public Transform GetChild(int index) { throw new NotImplementedException(); }
		public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
		public int GetSiblingIndex() { throw new NotImplementedException(); }
		public void SetAsLastSibling() { throw new NotImplementedException(); }
		public void SetParent(Transform parent) { throw new NotImplementedException(); }
		public void SetParent(Transform parent, bool worldPositionStays) { throw new NotImplementedException(); }
		public Vector3 TransformPoint(Vector3 position) { throw new NotImplementedException(); }
		public void Translate(Vector3 translation) { throw new NotImplementedException(); }
	}
}
