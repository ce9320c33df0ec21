/*
 * Holds one comic panel: a sprite, text lines with font sizes, and a time. The main sprite and the
 * text-position sprites are loaded on demand by UID through AssetReferenceInfo. Each UID used is
 * recorded in loadedAssets, so that Dispose can release every one of them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ComixInfo
{
    public string spriteUid;
    public List<string> text = new List<string>();
    public List<int> fontSize = new List<int>();
    public int time;
    private Sprite _sprite;

    HashSet<string> loadedAssets = new HashSet<string>();

    List<string> textPosUid = new List<string>();

    /// <summary>
    /// The Select is lazy: each enumeration loads the sprites again and records their UIDs, and the
    /// set keeps one copy of each UID.
    /// </summary>
    public IEnumerable<Sprite> textPos
    {
        get { return textPosUid.Select(uid =>
            {
                loadedAssets.Add(uid);
                return AssetReferenceInfo.GetAsset<Sprite>(uid);
            }); }
    }

    /// <summary>
    /// Loaded once and cached in _sprite.
    /// </summary>
    public Sprite sprite
    {
        get
        {
            if (_sprite != null)
            {
                return _sprite;
            }

            loadedAssets.Add(spriteUid);
            _sprite = AssetReferenceInfo.GetAsset<Sprite>(spriteUid);
            return _sprite;
        }
    }

    public void AddPositionByUid(string uid)
    {
        textPosUid.Add(uid);
    }

    /// <summary>
    /// Releases each UID recorded by sprite or textPos.
    /// </summary>
    public void Dispose()
    {
        foreach(var uid in loadedAssets)
        {
            AssetReferenceInfo.Dispose(uid);
        }
    }
}
