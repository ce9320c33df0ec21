/*
 * Marks a camera anchor point in the scene, which the editor shows as a camera icon at its
 * position.
 */
using UnityEngine;

[AddComponentMenu("Game/Camera Anchor")]
public class CameraAcnchorObject : ManagedObject {

	public override ReferenceLabel associatedReferenceType {
		get{ return ReferenceLabel.CameraAnchor; }
	}
	
	public void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "camera.png");
	}
}
