/*
 * A clickable object that keeps a list of IInteractionHandler. The active handlers, sorted by
 * priority from high to low, decide the main handler and the icon shown above the object. A click
 * sends the player toward it. OnInteraction asks the active handlers in priority order until one
 * returns true. When outlines are enabled in preferences, Start attaches EchoGameObject outlines
 * to its mesh renderers, and the outline property switches them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System.Linq;

[AddComponentMenu("Game/Interactive")]
[RequireComponent(typeof(UIAttachment))]
public class InteractiveObject : ManagedObject, IPointerDownHandler, IPointerUpHandler {

    public bool instantInteraction = false;
    public bool useCustomInteractionPosition = false;
    public Vector3 customInteractionPosition;

    [HideInInspector]
    public InteractionIcon icon;
    private bool _outline;
    private List<EchoGameObject> outlineObjects = new List<EchoGameObject>();

    public bool outline { 
        get{
            return this._outline;
        } 
        set{
            // The value is stored even when outlines are disabled. It reaches only the renderers
            // collected in Start.
            this._outline = value;
            if (!GamePreferences.instance.enableOutline)
                return;
            foreach(var obj in this.outlineObjects)
            {
                obj.Outline(value);
            }
        } 
    }
    private List<IInteractionHandler> priorityQueue = new List<IInteractionHandler>();


	
	private IEnumerable<IInteractionHandler> activeQueue{
		get{
            // Recomputed on each enumeration. OrderByDescending is stable, so handlers of equal
            // priority keep the order they were added in.
            return priorityQueue.OrderByDescending(h => h.priority).Where(h => h.isActive);
		}
	}

    private IInteractionHandler _mainHandler;

	public IInteractionHandler handler{
		get{
			return this._mainHandler;
		}
	}
    
    public bool hasHandler
    {
        get
        {
            return this._mainHandler != null;
        }
    }

    public override ReferenceLabel associatedReferenceType
    {
        get { return ReferenceLabel.Interactive; }
    }

	public virtual void Start()
	{
        if (this.GetComponent<UIAttachment>() == null)
        {
            this.gameObject.AddComponent<UIAttachment>().ResetIconPosition();
        }
        if (!GamePreferences.instance.enableOutline)
            return;
		int noOutline = LayerMask.NameToLayer("DoNotOutline");
        int noOverlay = LayerMask.NameToLayer("DoNotOverlay");

        // Inactive children are searched too, but disabled renderers, renderers that are not mesh
        // or skinned, and the "DoNotOutline" layer are skipped.
        foreach (var rend in this.GetComponentsInChildren<Renderer>(true))
        {
            if (!rend.enabled)
                continue;

            if (!(rend is MeshRenderer) && !(rend is SkinnedMeshRenderer))
                continue;

            if (rend.gameObject.layer == noOutline)
                continue;
            var ech = rend.GetComponent<EchoGameObject>();
            if (ech == null)
            {
                var outlineMaterial = GamePreferences.instance.outlineMaterial;
                // Renderers on the "DoNotOverlay" layer get an outline with no overlay material.
                Material overlayMaterial = rend.gameObject.layer != noOverlay ? GamePreferences.instance.overlayMaterial : null;
                ech = EchoGameObject.Add(rend.gameObject, false, false, outlineMaterial, overlayMaterial);
                ech.activeAtStart = false;
            }
            ech.SetOutlineColor(GamePreferences.instance.outlineColor);
            ech.SetOutlineOverlayColor(GamePreferences.instance.overlayColor);
            this.outlineObjects.Add(ech);
        }
    }

    public void SetupOutline()
    {
        int noOutline = LayerMask.NameToLayer("DoNotOutline");
        int noOverlay = LayerMask.NameToLayer("DoNotOverlay");
    }

	public void BeginInteraction()
	{
		// Targets the object's own pivot as the fallback position.
		Singleton<PlayerController>.instance.SetTarget(this, this.transform.position);
    }

    public void RefreshIcon()
    {
        this._mainHandler = this.activeQueue.FirstOrNull();
        // Reading interactionIcon may create the handler's icon. When it is already the one shown,
        // nothing is swapped.
        if (this._mainHandler != null && this._mainHandler.interactionIcon == this.icon)
            return;
        if(this.icon != null)
        {
            this.icon.Remove();
            this.icon = null;
        }
        if(this._mainHandler != null)
        {
            this.icon = this._mainHandler.interactionIcon;
            // The new icon is anchored to this object's UIAttachment and placed into the game
            // interface.
            this.icon.attachment = this.GetComponent<UIAttachment>();
            Singleton<GameInterface>.instance.AddInteractionIcon(this.icon.gameObject);
        }
        
    }
    
    public void AddHandler(IInteractionHandler handler)
    {
        // No duplicate check: a handler added twice is listed twice, and each Remove takes out one
        // copy.
        this.priorityQueue.Add(handler);
        this.RefreshIcon();
    }
    
    public void RemoveHandler(IInteractionHandler handler)
    {
        this.priorityQueue.Remove(handler);
        this.RefreshIcon();
    }

    public virtual void OnInteraction()
    {
        // A copy is walked because a handler can add or remove handlers during its call, as
        // DisableInterface does.
        var list = new List<IInteractionHandler>(this.activeQueue);
        foreach(IInteractionHandler handler in list){
            bool stop = handler.HandleInteraction(this);
            if(stop)
                break;
        }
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
		// Passes this object and the world point hit by the pointer's raycast.
		Singleton<PlayerController>.instance.SetTarget(this, data.pointerCurrentRaycast.worldPosition);		
    }
}
