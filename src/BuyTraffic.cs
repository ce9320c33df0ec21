/*
 * Tags item traffic as Buying, so received money lands in the buy bucket.
 */
using UnityEngine;

public class BuyTraffic : ItemTraffic {
	
	public override void Setup(GameItem item, int change) {
        source = SourceType.Buying;
        base.Setup(item, change);
	}
}
