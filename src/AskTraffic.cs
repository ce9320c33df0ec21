/*
 * Tags item traffic as Ask before base setup, so received money counts toward the bonus bucket.
 */
using UnityEngine;

public class AskTraffic : ItemTraffic {

	public override void Setup(GameItem item, int change) {
        source = SourceType.Ask;
        base.Setup(item, change);
	}
}
