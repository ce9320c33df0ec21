/*
 * Tags item traffic as a craft speed-up before running the shared setup.
 */
using UnityEngine;

public class BoostTraffic : ItemTraffic {
	
	public override void Setup(GameItem item, int change) {
        subject = SubjectType.SpeedUp;
        source = SourceType.Craft;
        base.Setup(item, change);
	}
	
}
