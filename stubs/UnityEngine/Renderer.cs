// Stand-in for the Unity engine.
using System;

namespace UnityEngine
{
	// Draws nothing; keeps its materials (material/materials hand out this renderer's own copies,
	// as in Unity) and answers the world bounds of its mesh.
	public partial class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		bool ownCopies;
		public virtual Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				return WorldBounds(filter != null ? filter.sharedMesh : null);
			}
		}
		/// <summary>
		/// Fits the transformed vertices; Unity boxes the mesh's local bounds, which rotation can
		/// loosen.
		/// </summary>
		protected Bounds WorldBounds(Mesh mesh)
		{
			Bounds b = new Bounds(transform.position, Vector3.zero);
			if (mesh != null && mesh.vertices.Length > 0)
			{
				Matrix4x4 m = transform.localToWorldMatrix;
				b = new Bounds(m.MultiplyPoint3x4(mesh.vertices[0]), Vector3.zero);
				foreach (Vector3 v in mesh.vertices)
					b.Encapsulate(m.MultiplyPoint3x4(v));
			}
			return b;
		}
		public Material material
		{
			get { return materials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterial = value; ownCopies = true; }
		}
		public Material[] materials
		{
			get
			{
				if (!ownCopies)
					sharedMaterials = Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m));
				ownCopies = true;
				return (Material[])sharedMaterials.Clone();
			}
			set { sharedMaterials = (Material[])value.Clone(); ownCopies = true; }
		}
		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set
			{
				if (sharedMaterials.Length == 0)
					sharedMaterials = new Material[1];
				sharedMaterials[0] = value;
			}
		}
	}
}
