/*
 * Window that rebuilds its list on each Open, with one prefab instance for each inventory item of
 * type ITEM, each instance getting its item through CountedItemInterface.
 */
using System.Linq;
using UnityEngine;

public class GrindWindow : GameWindow<GrindWindow>
{
    public RectTransform container;
    public GameObject itemPrefab;

    public override int sortOrder
    {
        get { return 51; }
    }

    public override void Open()
    {
        base.Open();

        // Old entries are cleared first so that reopening the window does not duplicate them.
        for (var i = container.childCount - 1; i >= 0; --i)
            Destroy(container.GetChild(i).gameObject);

        var items = Inventory.instance.GetInventoryItems().Where(t => t.gameItem.type == InvenoryItemType.ITEM).ToList();
        for (var i = 0; i < items.Count; ++i)
        {
            var go = Instantiate(itemPrefab);
            go.GetComponent<CountedItemInterface>().item = items[i];
            go.transform.SetParent(container, false);
        }
    }
}
