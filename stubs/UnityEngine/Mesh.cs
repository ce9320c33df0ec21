// Stand-in for the Unity engine.
using System.Collections.Generic;

namespace UnityEngine
{
	// Holds vertices only.
	public partial class Mesh : Object
	{
		public Mesh() { }
		/// <summary>
		/// Unlike Unity's, which copies, edits show at once.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> all = new List<Vector3>();
			foreach (CombineInstance c in combine)
				if (c.mesh != null)
					foreach (Vector3 v in c.mesh.vertices)
						all.Add(c.transform.MultiplyPoint3x4(v));
			vertices = all.ToArray();
		}
		public void Optimize() { }
	}
}
