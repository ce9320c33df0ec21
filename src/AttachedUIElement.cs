/*
 * Keeps a UI element placed over a world point. Start and every Update convert the attachment's
 * pivot into a viewport point through the camera singleton, then into an anchored position
 * measured from the centre of the parent rect. A null attachment leaves the element where it is,
 * or destroys it when autoRemove is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class AttachedUIElement : MonoBehaviour {
	
	[HideInInspector]
	public UIAttachment attachment;
	[HideInInspector]
	public bool autoRemove = false;
	[HideInInspector]
	public bool adjustToViewport = false;

	public virtual void Start() {
		AlignToAttachment();
	}

	public virtual void Update() {
		AlignToAttachment();
	}

	public void AlignToAttachment() {
		if ( attachment == null ) {
			if (autoRemove) GameObject.Destroy(gameObject);
			return;
		}
		RectTransform rect = GetComponent<RectTransform>();
		rect.anchoredPosition = GetCanvasPosition();
		return;
	}

	public virtual Vector3 GetAttachmentPosition() {
		return Singleton<CameraSingleton>.instance.WorldToViewportPoint(attachment.pivot);
	}

	public Vector2 GetCanvasPosition() {
		Vector3 anchor = GetAttachmentPosition();

		RectTransform parentRect = (transform.parent as RectTransform);
		// Maps viewport 0..1 onto the parent rect around its centre: x 0.75 with a parent 800 wide
		// gives 800 * 0.25 = 200.
		Vector3 position = new Vector3(parentRect.rect.width * (anchor.x - 0.5f), parentRect.rect.height * (anchor.y - 0.5f), 0);

		if ( adjustToViewport == false ) return position;

		RectTransform rect = GetComponent<RectTransform>();
		// Parent height 600, y 250 and own height 100 give deltaY 50, so y becomes 200 and x moves
		// 30 to the right.
		float deltaY = position.y + rect.rect.height - parentRect.rect.height * 0.5f;

		if ( deltaY > 0 )
			position = new Vector3(position.x + 30, position.y - deltaY, 0);
		return position;
	}
}
