/*
 * Money bar. MaxValue equals the count, so any positive amount reads as a full bar and the text
 * shows the amount. OpenBank opens the bank.
 */
using System;
using UnityEngine;

[AddComponentMenu("UI/Extension/BarMoney")]
public class ProgressBarItemMoney : ProgressBarItem
{
    public override void Start()
    {
        this.itemUID = Model.MONEY_UID;
        base.Start();
    }

    public override Int32 MaxValue
    {
        get
        {
            return this.Count;
        }
    }

    public void OpenBank()
    {
        Singleton<GameInterface>.instance.OpenBank();
    }
}
