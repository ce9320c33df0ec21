/*
 * A price is a list of PriceItem entries, each a UID with a float count. The operators build new
 * Price instances through AddItem. AddItem merges a stackable UID into its existing entry and
 * inserts a separate entry for a non-stackable one. The items property is a cached view with
 * counts rounded up, and it is cleared whenever AddItem or AddNewItem changes the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class Price : ScriptableObject {
    #region Operators
    /// <summary>
    /// Goes through AddItem, so entries of a stackable UID found in both prices merge into one.
    /// </summary>
    public static Price operator +(Price p1, Price p2)
    {
        var res = CreateInstance<Price>();
        foreach (PriceItem item in p1.priceItems)
        {
            res.AddItem(item.gameItemUID, item.count);
        }
        foreach (PriceItem item in p2.priceItems)
        {
            res.AddItem(item.gameItemUID, item.count);
        }
        return res;
    }

    /// <summary>
    /// Scales each count. The result starts empty, so a count that becomes zero or negative is
    /// dropped by AddNewItem; multiplying by 0 gives an empty price.
    /// </summary>
    public static Price operator *(Price p1, int count)
    {
        var res = CreateInstance<Price>();
        foreach (PriceItem item in p1.priceItems)
        {
            res.AddItem(item.gameItemUID, item.count * count);
        }
        return res;
    }

    /// <summary>
    /// The count is taken once: entries of the same UID give it up in turn until it is used, as a
    /// price of that one entry.
    /// </summary>
    public static Price operator -(Price p1, CountedItem p2)
    {
        var one = CreateInstance<Price>();
        var item = CreateInstance<PriceItem>();
        item.gameItemUID = p2.gameItemUID;
        item.count = p2.count;
        one.priceItems.Add(item);
        return p1 - one;
    }

    /// <summary>
    /// Per-UID subtraction clamped at 0. Entries of one UID in p2 are summed, and the sum is
    /// taken once from p1's entries of that UID, in turn.
    /// </summary>
    public static Price operator -(Price p1, Price p2)
    {
        var res = CreateInstance<Price>();
        // For example, p1 holding gold entries 5 and 3 (non-stackable) minus p2 holding gold 6
        // gives 0 for the first entry, which AddNewItem drops, and leaves 1 to take from the
        // second, giving gold 2.
        Dictionary<string, float> dict = p2.priceItems.GroupBy(i => i.gameItemUID).ToDictionary(g => g.Key, g => g.Sum(i => i.count));
        foreach (PriceItem item in p1.priceItems)
        {
            if (dict.ContainsKey(item.gameItemUID))
            {
                res.AddItem(item.gameItemUID, Mathf.Max(0, item.count - dict[item.gameItemUID]));
                dict[item.gameItemUID] = Mathf.Max(0, dict[item.gameItemUID] - item.count);
            }
            else
            {
                res.AddItem(item.gameItemUID, item.count);
            }
        }
        return res;

    }
    #endregion

    #region Variables
    public List<PriceItem> priceItems;

    private List<CountedItem> _items;
    #endregion

    #region Properties
    /// <summary>
    /// Counts are rounded up, e.g. 2.1 becomes 3; the list is rebuilt only after ClearCache.
    /// </summary>
    public List<CountedItem> items
    {
        get
        {
            if (_items == null)
            {
                _items = new List<CountedItem>();
                foreach (PriceItem item in priceItems)
                {
                    var ci = CountedItem.CreateInstance<CountedItem>();
                    ci.gameItemUID = item.gameItemUID;
                    ci.count = Mathf.CeilToInt(item.count);
                    _items.Add(ci);
                }
            }
            return _items;
        }
    }

    /// <summary>
    /// True when no entry has a positive count, including when there are no entries.
    /// </summary>
    public bool empty
    {
        get
        {
            foreach (PriceItem item in priceItems)
            {
                if (item.count > 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Unity calls OnEnable during CreateInstance, so the operators find priceItems already
    /// allocated.
    /// </summary>
    public void OnEnable()
    {
        hideFlags = HideFlags.HideInHierarchy;
        if (this.priceItems == null)
        {
            this.priceItems = new List<PriceItem>();
        }
    }

    private void ClearCache()
    {
        _items = null;
    }

    /// <summary>
    /// For an existing UID, a stackable item has count added to its entry, even a negative count. A
    /// non-stackable item with a positive count gets a new entry inserted before the matching one.
    /// A new UID is appended through AddNewItem.
    /// </summary>
    private void AddItem(string itemUID, float count)
    {
        for (int i = 0; i < priceItems.Count; ++i)
        {
            if (priceItems[i].gameItemUID == itemUID)
            {
                if (priceItems[i].gameItem.stackable)
                {
                    priceItems[i].count += count;
                }
                else if (count > 0)
                {
                    var newPriceItem = PriceItem.CreateInstance<PriceItem>();
                    newPriceItem.gameItemUID = itemUID;
                    newPriceItem.count = count;
                    priceItems.Insert(i, newPriceItem);
                }
                ClearCache();
                return;
            }
        }
        AddNewItem(itemUID, count);
    }

    public void AddNewItem(string itemUID, float count)
    {
        // Counts of zero or less are ignored.
        if (count <= 0d)
        {
            return;
        }

        ClearCache();

        var newPriceItem = PriceItem.CreateInstance<PriceItem>();
        newPriceItem.gameItemUID = itemUID;
        newPriceItem.count = count;
        priceItems.Add(newPriceItem);
    }

    /// <summary>
    /// Sums the rounded-up counts across all UIDs; for example, 2.5 gold and 1 wood give "4".
    /// </summary>
    public override string ToString()
    {
        return items.Sum(i => i.count).ToString();
    }
    #endregion
}
