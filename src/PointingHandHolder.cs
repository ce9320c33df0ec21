/*
 * Shows and hides an animated pointer prefab over this object. On an object without a
 * RectTransform, the pointer is registered as an interaction icon that follows a UIAttachment and,
 * when clicked, sends the player to this object. On a UI object it is parented directly, with its
 * scale compensated. Show creates the pointer on demand, and Hide fades it out and discards it.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Привязка спрайта указателя к объекту
/// </summary>
public class PointingHandHolder : MonoBehaviour {

    public GameObject pointingHand;

    public void ShowPointingHand(HandOrientation orientation) {
        if (pointingHand == null) {
            CreateHand();
        }
        pointingHand.GetComponent<Animator>().SetBool("visible", true);
        Debug.Log("Set orientation " + orientation);
        var t = pointingHand.transform;
        // Unlisted orientations keep the current rotation, which for a reused pointer is whatever
        // the previous call set.
        switch(orientation) {
            case HandOrientation.TopRight:
                t.localRotation = Quaternion.Euler(0f, 180f, 0f);
                break;
            case HandOrientation.BottomRight:
                t.localRotation = Quaternion.Euler(0f, 180f, 90f);
                break;
            case HandOrientation.BottomLeft:
                t.localRotation = Quaternion.Euler(0f, 0f, 90f);
                break;
        }
    }

    /// <summary>
    /// Убирает указатель, т.е. обратная операция для CreateHand
    /// </summary>
    public void HidePointingHand() {
        if (pointingHand != null) {
            pointingHand.GetComponent<Animator>().SetBool("visible", false);
            // The 2 second delay lets the hide animation play before the object is destroyed; a
            // show meanwhile makes a new hand.
            Destroy(pointingHand, 2f);
            pointingHand = null;
        }
    }

    public void HandClicked() {
        Singleton<PlayerController>.instance.SetTarget(GetComponent<InteractiveObject>(), transform.position);
    }

    /// <summary>
    /// Создаёт указатель и привязывает его области видимости
    /// </summary>
    private void CreateHand() {
        Debug.Log("Create pointing hand at " + gameObject, gameObject);
            
        pointingHand = Instantiate(GamePreferences.instance.pointingHand);

        if (GetComponent<RectTransform>() == null) {
            pointingHand.GetComponent<Button>().onClick.AddListener(HandClicked);
            Singleton<GameInterface>.instance.AddInteractionIcon(pointingHand);

            // An existing UIAttachment is reused; a new one gets its pivot at the top center of
            // the object's mesh bounds.
            var attachment = GetComponent<UIAttachment>();
            if (attachment == null) {
                attachment = gameObject.AddComponent<UIAttachment>();
                attachment.ResetIconPosition();
            }

            pointingHand.GetComponent<AttachedUIElement>().attachment = attachment;
        } else {
            // As a child of this object, the pointer needs no screen-following component.
            Destroy(pointingHand.GetComponent<AttachedUIElement>());
            pointingHand.transform.SetParent(transform, false);
            pointingHand.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            var scale = Vector3.one;

            // Divides out the local scale of this object and of each parent below the Canvas, so
            // the pointer ends at scale 1 relative to the Canvas. For example, this object at
            // scale 2 directly under a canvas gives 0.5.
            for(var canvasRelated = transform; (canvasRelated.GetComponent<Canvas>() == null); canvasRelated = canvasRelated.parent) {
                scale = new Vector3(
                    scale.x / canvasRelated.localScale.x,
                    scale.y / canvasRelated.localScale.y,
                    scale.z / canvasRelated.localScale.z);
            }
            
            pointingHand.transform.localScale = scale; 
        }
    }

}
