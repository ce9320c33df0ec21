/*
 * Pairs a game item UID with a count, as a ScriptableObject. It resolves and caches the GameItem
 * through Reference, derives a cost from the item's price, and exposes itself through
 * IItemInterface. The subtraction operator and Remove both clamp counts at zero.
 */
using UnityEngine;
using System;

[Serializable]
public class CountedItem : ScriptableObject, IItemInterface
{
    #region Static methods
    public static CountedItem CreateInstance(string itemUID, int count)
    {
        var item = CreateInstance<CountedItem>();
        item.gameItemUID = itemUID;
        item.count = count;
        return item;
    }
    #endregion

    #region Operators
    /// <summary>
    /// The result keeps a's UID. b subtracts only when the UIDs match, clamped at 0; for example, 5
    /// minus 8 of the same item gives 0, and a different UID gives a copy of a.
    /// </summary>
    public static CountedItem operator -(CountedItem a, CountedItem b)
    {
        var res = CreateInstance<CountedItem>();
        res.gameItemUID = a.gameItemUID;
        res.count = a.count;
        if (b.gameItemUID == a.gameItemUID)
        {
            res.count = Mathf.Max(0, res.count - b.count);
        }
        return res;
    }
    #endregion

    #region Variables

    string _gameItemUID;

    int _count;

    GameItem _gameItem;

    #endregion

    #region Properties

    /// <summary>
    /// When plato_artikul_id is above 0, the price is scaled by PlatoArtikulInfo.Price(count)
    /// instead of by count. With the tiers in that method's example, a count of 15 gives price *
    /// 150.
    /// </summary>
    public Price cost
    {
        get
        {
            if (gameItem.plato_artikul_id > 0)
                return gameItem.price * gameItem.platoInfo.Price(count);
            else
                return gameItem.price * count;
        }
    }

    public virtual string gameItemUID
    {
        get { return _gameItemUID; }
        set { _gameItemUID = value; }
    }

    public virtual int count
    {
        get { return _count; }
        set { _count = value; }
    }

    /// <summary>
    /// The looked-up item is cached in _gameItem; the setter updates the cache and the UID
    /// together.
    /// </summary>
    public GameItem gameItem
    {
        get
        {
            if (string.IsNullOrEmpty(gameItemUID))
            {
                return null;
            }

            if (_gameItem == null)
            {
                _gameItem = Reference.GetAsset<GameItem>(gameItemUID);
            }
            return _gameItem;
        }
        set
        {
            _gameItem = value;
            gameItemUID = _gameItem.InstanceUID;
        }
    }

    #endregion

    #region Methods

    public void OnEnable()
    {
        // Keeps runtime-created instances out of the hierarchy view.
        hideFlags = HideFlags.HideInHierarchy;
    }

    /// <summary>
    /// Removes at most count, so 3 minus 5 leaves 0.
    /// </summary>
    public virtual void Remove(int removeCount = 1)
    {
        count -= Math.Min(removeCount, count);
    }

    public override string ToString()
    {
        return "gameItemUID = " + gameItemUID + " count = " + count;
    }

    #endregion

    #region IItemInterface
    public bool iStackable
    {
        get
        {
            return gameItem.stackable;
        }
    }

    public Sprite iSprite
    {
        get
        {
            return gameItem.sprite;
        }
    }

    public int iCount
    {
        get
        {
            return this.count;
        }
    }

    public string iCaption
    {
        get
        {
            return gameItem.OriginalName;
        }
    }
    #endregion
}
