/*
 * Records energy bought when energy runs low, storing the absolute change as the subsubject and
 * the item's inventory count as the subsource.
 */
using UnityEngine;

public class EnergyMoneySpend : ItemTraffic {

	public override void Setup(GameItem item, int change) {
		source = SourceType.EnergyLow;
        subject = SubjectType.Energy;

        specificSubject = Mathf.Abs(change).ToString();
        specificSource = Inventory.instance.GetItem(item.InstanceUID).count.ToString();

		base.Setup(item, change);
	}
	
}
