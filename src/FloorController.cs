/*
 * An invisible, clickable floor: releasing the pointer on it sends the player to the hit point
 * with no object target, except while a cut scene runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Collider))]
public class FloorController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	
	// Use this for initialization
	public void Start () {
		this.GetComponent<Renderer>().enabled = false;
        this.gameObject.layer = LayerMask.NameToLayer("Default");
	}

    public void OnPointerDown(PointerEventData data)
    {
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (CutSceneController.isCutSceneRun)
        {
            return;
        }
		// Passes no object and the world point hit by the pointer's raycast.
		Singleton<PlayerController>.instance.SetTarget(null, data.pointerCurrentRaycast.worldPosition);	
	}
}
