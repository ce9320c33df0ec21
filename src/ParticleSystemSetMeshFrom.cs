/*
 * Copies the skinned mesh's current pose into this object's MeshFilter, re-baking it every frame.
 * If no renderer is assigned, Init searches up the parents for the nearest one. Because Init bakes
 * before it searches, a renderer found this way is first baked in Update.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
class ParticleSystemSetMeshFrom : MonoBehaviour {
	[SerializeField]
	public SkinnedMeshRenderer skinnedMeshRenderer;

	Mesh mesh;
	MeshFilter meshFilter;

	[SerializeField]
	public Vector3 startScale = Vector3.one;

	void Start() {
		Init ();
		transform.localScale = startScale;
	}

	void Init() {
		if (mesh == null) {
			mesh = new Mesh ();
			if (skinnedMeshRenderer != null)
				skinnedMeshRenderer.BakeMesh (mesh);
		}

		if (meshFilter == null) {
			meshFilter = GetComponent<MeshFilter>();
			// The filter holds the same Mesh instance that later bakes overwrite, so updates need
			// no new allocation.
			meshFilter.mesh = mesh;
		}

		if (skinnedMeshRenderer == null) {
			for(Transform p = transform.parent; p != null; p = p.parent) {
				skinnedMeshRenderer = p.GetComponent<SkinnedMeshRenderer>();
				if (skinnedMeshRenderer != null)
					break;
			}
		}
	}

	/// <summary>
	/// Runs Init again if the filter was lost, then bakes into the shared mesh.
	/// </summary>
	void Update() {
		if (meshFilter == null) {
			Init();
		}
		if (skinnedMeshRenderer != null) {
			skinnedMeshRenderer.BakeMesh(mesh);
			meshFilter.mesh = mesh;
		}
	}
}
