/*
 * Records bought energy, putting the item's inventory count at setup time in the subsource and the
 * change amount in the subsubject.
 */
using UnityEngine;

public class BuyEnergy : ItemTraffic {
	
	public override void Setup(GameItem item, int change) {
		source = SourceType.Buying;
        subject = SubjectType.Energy;
        
        specificSource = Inventory.instance.GetItem(item.InstanceUID).count.ToString();
        specificSubject = change.ToString();

		base.Setup(item, change);
	}
	
}
