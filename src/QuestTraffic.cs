using UnityEngine;

public class QuestTraffic : ItemTraffic {
	
	public override void Setup(GameItem item, int change) {
        // The Quest source puts received money into the bonus counter.
        source = SourceType.Quest;
        base.Setup(item, change);
	}
}
