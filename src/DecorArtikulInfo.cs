/*
 * Describes a decor: its server id, box type, timings and model bundle. It loads an optional
 * second sprite on demand from the icon bundles, and builds its item list from two parallel
 * arrays. Its bonus is looked up in Model. Through IItemInterface it presents itself as a single,
 * non-stackable item.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using AssetBundles;

[Serializable]
public class DecorArtikulInfo : SpriteInfo, IItemInterface
{
    public int server_id;
    public int box_type_id;
    public int craft_time;
    public string model_bundle;
    public string model_name;
    public string description;
    public int collect_time;
    public int bonus_artikul_id;
    

    public string texture2Location;

    public string sprite2Name;

    Sprite _sprite2;
    /// <summary>
    /// Returns null when texture2Location is null or empty; otherwise the sprite is loaded once
    /// through LoadFromIcons and then cached.
    /// </summary>
    public Sprite sprite2
    {
        get
        {
            if (texture2Location == string.Empty || texture2Location == null)
            {
                return null;
            }
            if (_sprite2 != null)
            {
                return _sprite2;
            }
            _sprite2 = AssetBundleManager.LoadFromIcons<Sprite>(sprite2Name, texture2Location);
            return _sprite2;
        }
    }

    /// <summary>
    /// Parallel arrays: _items_uids[i] pairs with _items_count[i], so the count array must be at
    /// least as long.
    /// </summary>
    public string[] _items_uids;
    public int[] _items_count;
    List<CountedItem> _items;
    /// <summary>
    /// Built once; a null _items_uids gives an empty list.
    /// </summary>
    public List<CountedItem> Items
    {
        get
        {
            if (_items == null) 
            {
                _items = new List<CountedItem>();
                if (_items_uids != null)
                {
                    for (int i = 0; i < _items_uids.Length; ++i) 
                    {
                        var item = CountedItem.CreateInstance<CountedItem>();
                        item.gameItemUID = _items_uids[i];
                        item.count = _items_count[i];
                        _items.Add(item);
                    }
                }
            }
            return _items;
        }
    }

    /// <summary>
    /// Looked up in Model on every access, using bonus_artikul_id cast to uint.
    /// </summary>
    public BonusArtikulInfo bonusArtikul
    {
        get
        {
            return Model.Get<BonusArtikulInfo>((uint)bonus_artikul_id);
        }
    }

    #region IItemInterface
    /// <summary>
    /// A decor always counts as one non-stackable item.
    /// </summary>
    public bool iStackable
    {
        get
        {
            return false;
        }
    }

    public Sprite iSprite
    {
        get
        {
            return this.sprite;
        }
    }

    public int iCount
    {
        get
        {
            return 1;
        }
    }

    public string iCaption
    {
        get
        {
            return this.OriginalName;
        }
    }
    #endregion
}
