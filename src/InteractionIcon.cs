/*
 * World-attached icon whose Animator flags follow the attached object's activity, the player's
 * ground distance and the interface's visibility. It starts an interaction on pointer up. Remove
 * lets a visible icon finish hiding: it clears shouldBeVisible and queues removal, and Update
 * destroys the object once isCurrentlyVisible turns false or the attachment is gone.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Animator))]
public class InteractionIcon : AttachedUIElement, IPointerDownHandler, IPointerUpHandler
{
    public bool removed
    {
        get { return queuedForRemove; }
    }

    [HideInInspector]
    private bool queuedForRemove;
    public bool iconIgnoreDistance;
    [HideInInspector]
    public bool shouldBeVisible = true;
    [HideInInspector]
    public bool isCurrentlyVisible;
    [NonSerialized]
    public Animator animator;

    public override void Start()
    {
        base.Start();
        animator = GetComponent<Animator>();
    }

    public override void Update()
    {
        if (attachment == null || (queuedForRemove && !isCurrentlyVisible))
        {
            Destroy(gameObject);
            return;
        }

        // The early returns skip base.Update, so the base update does not run for an icon on an
        // inactive object or when there is no player.
        if (!attachment.gameObject.activeInHierarchy)
        {
            animator.SetBool("visible", false);
            return;
        }

        if (!PlayerController.HasInstance)
        {
            animator.SetBool("playerNear", false);
            return;
        }

        if (iconIgnoreDistance)
        {
            animator.SetBool("playerNear", true);
        }
        else
        {
            // Scaling by (1,0,1) drops the height, so distance is measured on the ground plane: an
            // offset of (3, 5, 4) gives 5.
            var dist = Vector3.Scale(Vector3.forward + Vector3.right, attachment.pivot - PlayerController.instance.transform.position).magnitude;
            animator.SetBool("playerNear", dist < GamePreferences.instance.interactionRadius);
        }

        animator.SetBool("visible", shouldBeVisible);
        animator.SetBool("interfaceVisible", GameInterface.instance.visible);

        base.Update();
    }

    public void Remove()
    {
        if (isCurrentlyVisible)
        {
            shouldBeVisible = false;
            queuedForRemove = true;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Unity's event system sends pointer-up only to the object that received pointer-down, so this
    /// empty handler is what makes OnPointerUp arrive.
    /// </summary>
    public void OnPointerDown(PointerEventData data)
    {
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (!attachment.gameObject.activeInHierarchy)
            return;

        var interactiveObject = attachment.GetComponent<InteractiveObject>();
        // An attachment without an InteractiveObject just gives the player its pivot as a target.
        if (!interactiveObject)
        {
            PlayerController.instance.SetTarget(null, attachment.pivot);
            return;
        }

        interactiveObject.BeginInteraction();
    }
}
