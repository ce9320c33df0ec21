// Stand-in for the Unity engine: position, rotation, scale and the hierarchy of game objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		public int childCount { get { return children.Count; } }
		public virtual Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return (object)m_Parent == null ? m : m_Parent.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
		public Vector3 lossyScale { get { return (object)m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); } }
		public Transform parent { get { return m_Parent; } set { SetParent(value); } }
		internal Transform root { get { return (object)m_Parent == null ? this : m_Parent.root; } }

		public Vector3 position
		{
			get { return (object)m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		// The child at a path of names separated by '/', inactive ones included.
		public Transform Find(string name)
		{
			var t = this;
			if (name == "")
				return t;
			foreach (var part in name.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if ((object)t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }
		/// <summary>
		/// Out of range throws ArgumentOutOfRangeException here; Unity throws its own out-of-bounds
		/// exception.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++)
				yield return children[i];
		}

		public int GetSiblingIndex() { return (object)m_Parent == null ? Engine.roots.IndexOf(gameObject) : m_Parent.children.IndexOf(this); }

		public void SetAsLastSibling()
		{
			// A root keeps its place here; Unity moves a root object to the end of the scene's
			// order too.
			if ((object)m_Parent == null)
				return;
			m_Parent.children.Remove(this);
			m_Parent.children.Add(this);
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent)
				return;
			var pos = position;
			var rot = rotation;
			var scale = lossyScale;
			if ((object)m_Parent != null)
				m_Parent.children.Remove(this);
			else
				Engine.roots.Remove(gameObject);
			m_Parent = parent;
			if ((object)parent != null)
				parent.children.Add(this);
			else if (!gameObject.m_IsAsset && !m_Destroyed)
				Engine.roots.Add(gameObject);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = (object)parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			Engine.Refresh(gameObject);
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			var p = localPosition + localRotation * Vector3.Scale(localScale, position);
			return (object)m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		internal Vector3 InverseTransformPoint(Vector3 position)
		{
			var p = ((object)m_Parent == null ? position : m_Parent.InverseTransformPoint(position)) - localPosition;
			p = Quaternion.Inverse(localRotation) * p;
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public void Translate(Vector3 translation) { position = position + rotation * translation; }
	}
}
