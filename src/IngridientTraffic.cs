/*
 * Records a crafting ingredient, using the item's statistic name as the custom subject and the
 * absolute change as the subsubject.
 */
using UnityEngine;

public class IngridientTraffic : ItemTraffic {
	
	public override void Setup(GameItem item, int change) {
		source = SourceType.Craft;
		subject = SubjectType.Custom;

		customSubject = item.StatisticName;
        specificSubject = Mathf.Abs(change).ToString();

		base.Setup(item, change);
	}
}
