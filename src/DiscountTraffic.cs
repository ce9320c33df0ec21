/*
 * Tags item traffic as a craft-sourced buy-all offer before the shared setup.
 */
using UnityEngine;

public class DiscountTraffic : ItemTraffic {

	public override void Setup(GameItem item, int change) {
		source = SourceType.Craft;
        subject = SubjectType.BuyAllOffer;

		base.Setup(item, change);
	}
}
