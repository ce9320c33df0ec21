/*
 * Inventory panel that keeps one CountedItemInterface for each non-empty item passing its filter,
 * either quest items or plain items. Start clears the content, adds the current items and
 * subscribes to inventory events. Added items wait for the change animation before they appear,
 * while removals update or destroy the entry at once.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class InventoryInterface : MonoBehaviour
{
    public RectTransform content;
    public GameObject itemPrefab;
    public GameObject animationPrefab;
    [HideInInspector]
    public bool hideGameInterface;
    public FilterType filter;

    public enum FilterType
    {
        QuestItems,
        GrindItems
    }

    public void Start()
    {
        foreach (Transform c in content)
            Destroy(c.gameObject);

        foreach (var item in Inventory.Items)
            AddItem(item);

        Inventory.instance.ItemAdded += OnItemAdded;
        Inventory.instance.ItemRemoved += OnItemRemoved;
    }

    void OnDestroy()
    {
        if (Inventory.HasInstance)
        {
            Inventory.instance.ItemAdded -= OnItemAdded;
            Inventory.instance.ItemRemoved -= OnItemRemoved;
        }
    }

    /// <summary>
    /// Scans the content's children in order for the entry whose item equals the given one, and
    /// returns null when there is none.
    /// </summary>
    CountedItemInterface FindItemInterface(CountedItem item)
    {
        foreach (var ii in content.GetComponentsInChildren<CountedItemInterface>())
        {
            if (ii.item == item)
                return ii;
        }

        return null;
    }

    public IEnumerator OnItemAdded(InventoryChangedEventArgs args)
    {
        // Events are ignored while the panel is inactive or disabled.
        if (!isActiveAndEnabled)
        {
            yield break;
        }

        if (ItemCanBeAdded(args.item))
        {
            // Waits for the change process's animation, so the entry appears only after it
            // finishes.
            yield return StartCoroutine(args.changeProcess.WaitForAnimationComplete());
            AddItem(args.item);
        }
    }

    public IEnumerator OnItemRemoved(InventoryChangedEventArgs args)
    {
        if (!isActiveAndEnabled)
        {
            yield break;
        }

        RemoveItem(args.item);
    }

    public bool ItemCanBeAdded(CountedItem item)
    {
        // Items with a count of zero are never shown.
        if (item.count == 0)
            return false;
        if (filter == FilterType.QuestItems && item.gameItem.type != InvenoryItemType.QUEST_ITEM)
            return false;
        if (filter == FilterType.GrindItems && item.gameItem.type != InvenoryItemType.ITEM)
            return false;

        return true;
    }

    public void AddItem(CountedItem item)
    {
        if (!ItemCanBeAdded(item))
            return;

        var ii = FindItemInterface(item);
        // An existing entry is reused, so repeated additions of the same item only refresh its
        // text.
        if (ii == null)
        {
            var go = Instantiate(itemPrefab);
            go.transform.SetParent(content, false);

            ii = go.GetComponent<CountedItemInterface>();
            ii.item = item;
        }

        ii.UpdateText();
    }

    public void RemoveItem(CountedItem item)
    {
        var ii = FindItemInterface(item);
        if (ii == null)
            return;

        // The entry is removed once the item's iCount reaches zero or less.
        if (ii.item.iCount <= 0)
            Destroy(ii.gameObject);
        else
            ii.UpdateText();
    }
}
