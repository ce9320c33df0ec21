/*
 * Tags item traffic as Cleaning, so received money counts toward the drop bucket.
 */
using UnityEngine;

public class CleaningTraffic : ItemTraffic {

	public override void Setup(GameItem item, int change) {
		source = SourceType.Cleaning;
		base.Setup(item, change);
	}

}
