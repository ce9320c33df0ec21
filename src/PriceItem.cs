/*
 * Serializable entry of a Price: a game item UID and a float count. gameItem resolves the UID
 * through Reference once and caches it, and assigning gameItem sets the UID to match.
 */
using UnityEngine;
using System;

[Serializable]
public class PriceItem : ScriptableObject
{
    GameItem _gameItem;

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
    public string gameItemUID;
    public float count;
}
