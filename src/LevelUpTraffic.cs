using UnityEngine;

public class LevelUpTraffic : ItemTraffic {
	
	public override void Setup(GameItem item, int change) {
        // The LevelUp source puts received money into the bonus counter.
        source = SourceType.LevelUp;
        base.Setup(item, change);
	}
}
