/*
 * Tags item traffic as Craft before the shared base setup runs.
 */
using UnityEngine;

public class CraftTraffic : ItemTraffic {

	public override void Setup(GameItem item, int change) {
        source = SourceType.Craft;
        base.Setup(item, change);
	}
}
