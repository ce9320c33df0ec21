/*
 * Base bar showing an inventory item's count. Start subscribes to Inventory add and remove events
 * and draws the first value. Subclasses set itemUID before calling base.Start, and override
 * MinValue, MaxValue or TextValue to change the scale and the label. OnDestroy unsubscribes only
 * while the Inventory singleton still exists.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
[AddComponentMenu("")]
public class ProgressBarItem : MonoBehaviour
{
    public virtual void Start()
    {
        Singleton<Inventory>.instance.ItemAdded += this.OnItemAdded;
        Singleton<Inventory>.instance.ItemRemoved += this.OnItemRemoved;
        this.SetProgress(this.Count);
    }

    /// <summary>
    /// Only additions of this bar's item redraw it, and only after the change animation finishes,
    /// so the bar moves when the animation ends.
    /// </summary>
    public virtual IEnumerator OnItemAdded(InventoryChangedEventArgs args)
    {
        if (base.isActiveAndEnabled && this.itemUID == args.item.gameItemUID)
        {
            yield return base.StartCoroutine(args.changeProcess.WaitForAnimationComplete());
            this.SetProgress(this.Count);
        }
        yield break;
    }

    private void OnDestroy()
    {
        if (Singleton<Inventory>.HasInstance)
        {
            Singleton<Inventory>.instance.ItemAdded -= this.OnItemAdded;
            Singleton<Inventory>.instance.ItemRemoved -= this.OnItemRemoved;
        }
    }

    /// <summary>
    /// Any removal redraws the bar immediately, whichever item was removed.
    /// </summary>
    public virtual IEnumerator OnItemRemoved(InventoryChangedEventArgs args)
    {
        if (base.isActiveAndEnabled)
        {
            this.SetProgress(this.Count);
        }
        yield break;
    }

    public virtual Int32 Count
    {
        get
        {
            // An empty itemUID yields 0 without asking the Inventory.
            return !String.IsNullOrEmpty(this.itemUID) ? Singleton<Inventory>.instance.GetItem(this.itemUID).count : 0;
        }
    }

    public virtual void UpdateProgress()
    {
        this.SetProgress(this.Count);
    }

    public virtual void SetProgress(Int32 value)
    {
        if (this.bar != null)
        {
            // Maps value to a fill from 0.1 to 1. With min 0 and max 100, a value of 50 gives 0.1
            // + 0.9 × 50 / 100 = 0.55. A value above MaxValue is capped at 1.
            this.bar.fillAmount = Mathf.Min(1f, 0.1f + 0.9f * (value - this.MinValue) / (this.MaxValue - this.MinValue));
        }
        this.text.text = this.TextValue(value);
    }

    public virtual Int32 MinValue
    {
        get
        {
            return this.minValue;
        }
    }

    public virtual Int32 MaxValue
    {
        get
        {
            return this.maxValue;
        }
    }

    public virtual String TextValue(Int32 value)
    {
        return String.Empty + value;
    }

    public Image bar;

    public TextMeshProUGUI text;

    protected Int32 minValue;

    protected String itemUID = String.Empty;

    protected Int32 maxValue = 100;
}
