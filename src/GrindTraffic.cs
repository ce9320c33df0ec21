/*
 * Tags item traffic with the Icon source, so received money counts as drop.
 */
using UnityEngine;

public class GrindTraffic : ItemTraffic {

	public override void Setup(GameItem item, int change) {
		source = SourceType.Icon;
		base.Setup(item, change);
	}
}
