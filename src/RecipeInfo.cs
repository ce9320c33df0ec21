/*
 * Describes a crafting recipe: a bonus artikul UID, a craft time, and ingredients stored as
 * parallel UID and count arrays. Items builds the ingredient list on first access and sorts quest
 * items to the front.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RecipeInfo : SpriteInfo
{
    [ReadOnlyReference]
    public string bonus_artikul_uid = string.Empty;
    public int craft_seconds;
    public string[] _items_uids;
    public int[] _items_count;

    private List<CountedItem> _items;
    /// <summary>
    /// Resolved through Reference on each access; the as-cast gives null when the asset is not a
    /// BonusArtikulInfo.
    /// </summary>
    public BonusArtikulInfo Bonus
    {
        get { return Reference.GetAsset(bonus_artikul_uid) as BonusArtikulInfo; }
    }
    public List<CountedItem> Items
    {
        get
        {
            if (_items == null)
            {
                _items = new List<CountedItem>();
                // _items_uids[i] pairs with _items_count[i].
                for (int i = 0; i < _items_uids.Length; ++i)
                {
                    var item = CountedItem.CreateInstance<CountedItem>();
                    item.gameItemUID = _items_uids[i];
                    item.count = _items_count[i];
                    _items.Add(item);
                }
                // Quest items go before all others. List.Sort is unstable, so the order within
                // each group may change.
                _items.Sort((a, b) =>
                {
                    if (a.gameItem.type == InvenoryItemType.QUEST_ITEM)
                    {
                        return b.gameItem.type == InvenoryItemType.QUEST_ITEM ? 0 : -1;
                    }
                    return b.gameItem.type == InvenoryItemType.QUEST_ITEM ? 1 : 0;
                });
            }
            return _items;
        }
    }
}
