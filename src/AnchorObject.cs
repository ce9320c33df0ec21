/*
 * Marks an anchor point in the scene: it draws an editor icon above its meshes, and its trigger
 * callbacks track whether a collider under a PlayerController is inside.
 */
using UnityEngine;

[AddComponentMenu("Game/Anchor")]
public class AnchorObject : ManagedObject {
	[System.NonSerialized]
	public bool isPlayerInside = false;
	
	public override ReferenceLabel associatedReferenceType {
		get{ return ReferenceLabel.Anchor; }
	}
	
	public void OnDrawGizmos() {
		// Starting from a zero-size box at the pivot keeps the pivot inside the combined bounds,
		// even when no child has a MeshRenderer.
		var bounds = new Bounds(transform.position, Vector3.zero);
		foreach(var mr in GetComponentsInChildren<MeshRenderer>()) {
			bounds.Encapsulate(mr.bounds);
		}
		Gizmos.DrawIcon(bounds.center + Vector3.Scale(Vector3.up, bounds.extents) + Vector3.up * 0.5f, "anchor.png");
	}
	
	public void OnTriggerEnter(Collider c) {
		if(c.GetComponentInParent<PlayerController>() != null) {
			isPlayerInside = true;
		}
	}
	
	public void OnTriggerExit(Collider c) {
		if(c.GetComponentInParent<PlayerController>() != null) {
			isPlayerInside = false;
		}
	}
}
