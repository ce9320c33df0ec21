/*
 * Mana bar. The scale runs from 0 to the mana cap item's count, and the label reads value/cap, for
 * example "40/100". OpenBank is a hook for opening the bank.
 */
using System;
using UnityEngine;

[AddComponentMenu("UI/Extension/BarMana")]
public class ProgressBarItemMana : ProgressBarItem
{
    public override void Start()
    {
        this.itemUID = Model.MANA_UID;
        base.Start();
    }

    public override Int32 MaxValue
    {
        get
        {
            return Singleton<Inventory>.instance.GetItem(Model.MANA_CAP_UID).count;
        }
    }

    public void OpenBank()
    {
        Singleton<GameInterface>.instance.OpenBank();
    }

    public override String TextValue(Int32 value)
    {
        return value.ToString() + "/" + this.MaxValue;
    }
}
