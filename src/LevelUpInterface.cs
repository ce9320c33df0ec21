/*
 * Level-up window that shows the new level and its bonus, and credits the bonus items to the
 * inventory as it lists them.
 */
using TMPro;
using UnityEngine;

public class LevelUpInterface : GameWindow<LevelUpInterface>
{
    public GameObject items;
    public GameObject itemPrefab;
    public TextMeshProUGUI txtLevel;

    public void UpdateBonus(int level, Bonus bonus)
    {
        txtLevel.text = level.ToString();

        foreach (Transform i in items.transform)
            Destroy(i.gameObject);

        // Statistics close the previous level and open the new one, so level 5 sends finish 4 and
        // start 5.
        RemoteStatistic.LevelUp("finish", level -1);
        RemoteStatistic.LevelUp("start", level);

        foreach (var item in bonus.items)
        {
            var i = Instantiate(itemPrefab);
            i.transform.SetParent(items.transform, false);
            var itemInterface = i.GetComponent<CountedItemInterface>();
            itemInterface.item = item;
            itemInterface.showBackground = false;

            Inventory.instance.AddItem<LevelUpTraffic>(item, false).WithSpecificSource(level.ToString());
        }

        // Decors are only displayed here, and no inventory call is made for them.
        foreach (var decorUID in bonus.decors)
        {
            var i = Instantiate(itemPrefab);
            i.transform.SetParent(items.transform, false);
            var itemInterface = i.GetComponent<CountedItemInterface>();
            itemInterface.item = Model.Get<DecorArtikulInfo>(decorUID);
            itemInterface.showBackground = false;
        }
    }
}
