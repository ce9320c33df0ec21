/*
 * Describes a bonus whose contents arrive as a flat int array and are unpacked lazily into
 * BonusArtikulItem objects. GetCrystals sums the crystal entries whose probability reaches 100000.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class BonusArtikulInfo : RefLocationInfo
{
    public int id;
    public int start_time;
    public int end_time;
    public int logical_or;
    public int ref_point_id;
    /// <summary>
    /// Packs six ints per entry, in order: type, artikul id, min level, max level, probability,
    /// quantity.
    /// </summary>
    public int[] _items;

    

    private List<BonusArtikulItem> items;

    /// <summary>
    /// Built on first access and cached; later edits to _items are not reflected. For example, 12
    /// ints give 2 entries.
    /// </summary>
    public List<BonusArtikulItem> Items
    { 
        get
        {
            if (items != null)
                return items;
            else
                items = new List<BonusArtikulItem>();
            if (_items != null)
            {
                int j = 0;
                for (int i = 0; i < _items.Length; j++)
                {
                    items.Add(new BonusArtikulItem());
                    items[j].type = (BonusArtikulItemType)_items[i++];
                    items[j].artikul_id = (uint)_items[i++];
                    items[j].min_level =     _items[i++];
                    items[j].max_level =     _items[i++];
                    items[j].probability =   _items[i++];
                    items[j].quantity =      _items[i++];
                }
            }
            return items;
        }
    }

    public int GetCrystals()
    {
        int crystals = 0;
        foreach (BonusArtikulItem bonusItem in this.Items)
        {
            // For example, crystal entries of quantity 5 at probability 100000 and 3 at 50000 give
            // 5.
            if (bonusItem.type == BonusArtikulItemType.CRYSTALS && bonusItem.probability >= 100000)
            { 
                crystals += bonusItem.quantity;
            }
        }
        return crystals;
    }
}

public class BonusArtikulItem
{
    public BonusArtikulItemType type;
    public uint artikul_id;
    public int max_level;
    public int min_level;
    public int probability;
    public int quantity;
}
