// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class Mesh : Object
	{
		public Mesh() { throw new NotImplementedException(); }
		public Vector3[] vertices { get; set; }
		public void CombineMeshes(CombineInstance[] combine) { throw new NotImplementedException(); }
		public void Optimize() { throw new NotImplementedException(); }
	}
}
