/*
 * Energy bar. It redraws when either the energy item or its maximum is added. Each frame, Update
 * overrides the text: it shows the count, or a countdown to the next energy point when the count
 * is zero. The scale runs from 0 to the larger of the current energy and the maximum.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
[AddComponentMenu("UI/Extension/BarEnergy")]
public class ProgressBarItemEnergy : ProgressBarItem
{
    public override void Start()
    {
        this.itemUID = Model.ENERGY_UID;
        base.Start();
    }

    public override IEnumerator OnItemAdded(InventoryChangedEventArgs args)
    {
        if (base.isActiveAndEnabled && (Model.ENERGYMAX_UID == args.item.gameItemUID || Model.ENERGY_UID == args.item.gameItemUID))
        {
            yield return base.StartCoroutine(args.changeProcess.WaitForAnimationComplete());
            this.SetProgress(this.Count);
        }
        yield break;
    }

    public void Update()
    {
        CountedItem item = Singleton<Inventory>.instance.GetItem(Model.ENERGY_UID);
        if (item.count == 0)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(Storage.secondsToNextEnergy);
            // Shows minutes and zero-padded seconds: 125 seconds gives "2:05". Whole hours are
            // dropped because only the Minutes part is used.
            this.text.text = timeSpan.Minutes.ToString() + ":" + timeSpan.Seconds.ToString("D2");
        }
        else
        {
            this.text.text = item.count.ToString();
        }
    }

    public Int32 CountMax
    {
        get
        {
            // The maximum is never below 1, even when the max item count is 0.
            return Math.Max(1, Singleton<Inventory>.instance.GetItem(Model.ENERGYMAX_UID).count);
        }
    }

    public override Int32 MaxValue
    {
        get
        {
            // Energy above the maximum widens the scale instead of overflowing, so the bar reads
            // full.
            return Math.Max(this.Count, this.CountMax);
        }
    }

    public void ClickEnergy()
    {
    }
}
