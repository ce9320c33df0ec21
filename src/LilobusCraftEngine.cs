/*
 * Handler for a box that turns into a decor item over time, registered with its InteractiveObject
 * at priority 3 while a decor exists. Start waits for Storage and then loads the box's progress by
 * its LogicBehaviour id. Update keeps the interface in step with whether progress has a decor. A
 * click with no progress goes to LilobusController.ClickBox, time left opens the boost interface,
 * and otherwise the reward is collected, which replaces the box with the decor.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Game/Lilobus Craft Engine")]
[RequireComponent(typeof(InteractiveObject))]
public class LilobusCraftEngine : MonoBehaviour, IInteractionHandler
{
    private bool interfaceEnabled;

    [HideInInspector]
    public int visibleRecipes;
    public bool iconIgnoreDistance;

    private InteractiveObject _interactiveObject;

    public InteractionIcon miniIcon;

    public ProgressIcon progressIcon;

    private LilobusCraftProgress _progress;


    public bool requireAnimation
    {
        get { return true; }
    }

    public bool requirePosition
    {
        get { return true; }
    }

    public int priority
    {
        get { return 3; }
    }

    public bool isActive
    {
        get { return this.interfaceEnabled; }
    }

    private InteractiveObject interactiveObject
    {
        get
        {
            if (this._interactiveObject == null)
            {
                this._interactiveObject = this.GetComponent<InteractiveObject>();
            }
            return this._interactiveObject;
        }
    }

    public InteractionIcon interactionIcon
    {
        get
        {
            // With the interface off, the stored icon reference is dropped and no icon is offered.
            if (this.interfaceEnabled)
            {
                if (this.progressIcon == null || this.progressIcon.removed)
                {
                    GameObject obj = GameObject.Instantiate(GamePreferences.instance.craftProgressIcon);
                    this.progressIcon = obj.GetComponent<ProgressIcon>();
                    this.progressIcon.iconIgnoreDistance = this.iconIgnoreDistance;
                    this.progressIcon.progress = this.progress;
                    if (this.progress != null)
                    {
                        this.progressIcon.content.sprite = this.progress.decor.sprite;
                    }
                }
                return this.progressIcon;
            }
            else
            {
                this.progressIcon = null;
                return null;
            }
        }
    }

    public LilobusCraftProgress progress
    {
        get
        {
            return this._progress;
        }
        set
        {
            // The icon is refreshed only on a real change, which re-picks the main handler.
            bool changed = this._progress != value;
            this._progress = value;

            if (changed)
            {
                this.GetComponent<InteractiveObject>().RefreshIcon();
            }
        }
    }

    public System.Collections.IEnumerator Start()
    {
        while (!Storage.Ready)
        {
            yield return new WaitForEndOfFrame();
        }
        this.progress = Storage.GetLilobusCraftProgress(this.GetComponent<LogicBehaviour>().InstanceUID);
        if (this.progressIcon)
        {
            this.progressIcon.progress = progress;
        }
        //Если декор существует - включить интерфейс
        if (this.progress.decor != null)
        {
            this.EnableInterface();
        }
    }

    public void Update()
    {
        if (this.progress == null)
            return;
        //Если наличие декора и включенность интерфейса не совпадают - менять состояние
        if (interfaceEnabled == (this.progress.decor == null))
        {
            if (interfaceEnabled)
            {
                this.DisableInterface();
            } else
            {
                this.EnableInterface();
            }
        }
    }

    public void EnableInterface()
    {
        this.interfaceEnabled = true;
        // Each call adds the handler once more, which is why Update calls it only when the state
        // flips.
        this.GetComponent<InteractiveObject>().AddHandler(this);
    }

    public void DisableInterface()
    {
        this.interfaceEnabled = false;
        this.interactiveObject.RemoveHandler(this);
    }

    public bool HandleInteraction(InteractiveObject obj)
    {
        if (this.progress == null)
        {
            LilobusController.ClickBox(gameObject.GetComponent<LogicBehaviour>().InstanceUID);
        }
        else if (this.progress.remainingTime > 0)
        {
            BoostInterface.ShowInterface(this.progress);
        }
        else
        {
            this.GainReward();
        }
        return true;
    }

    public void GainReward()
    {
        if (this.progress == null || !this.progress.complete)
            return;
        // The handler is removed first. The box id is read before progress is cleared, and
        // clearing progress refreshes the icon.
        this.DisableInterface();
        this.progress.Complete();        
        LilobusController.ReplaceBoxToDecor(this.progress.boxArtikulUID);
        this.progress = null;
    }
}
