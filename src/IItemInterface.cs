/*
 * Presents an item for display as stackability, sprite, count and caption.
 */
using UnityEngine;

public interface IItemInterface
{
    bool iStackable { get; }
    Sprite iSprite { get; }
    int iCount { get; }
    string iCaption { get; }
}
