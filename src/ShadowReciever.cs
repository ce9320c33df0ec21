using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]
public class ShadowReciever : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		// Includes this object's own MeshFilter, so the combined mesh holds its own geometry as
		// well.
		MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
		List<CombineInstance> combineInstances = new List<CombineInstance>();
		
		foreach (MeshFilter filter in filters)
		{
			CombineInstance instance = new CombineInstance();
			instance.mesh = filter.mesh;
			// Vertices are baked into this object's local space, as the mesh is assigned back to
			// this transform.
			instance.transform = transform.worldToLocalMatrix * filter.transform.localToWorldMatrix;
			
			combineInstances.Add(instance);
		}
	
        this.GetComponent<MeshFilter>().mesh = new Mesh();
        this.GetComponent<MeshFilter>().mesh.CombineMeshes(combineInstances.ToArray());
     		
		this.GetComponent<MeshFilter>().mesh.Optimize();
	}
}
