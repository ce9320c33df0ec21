/*
 * Tags item traffic as Invite, so received money counts toward the bonus bucket.
 */
using UnityEngine;

public class InviteTraffic : ItemTraffic {
	
	public override void Setup(GameItem item, int change) {
        source = SourceType.Invite;
        base.Setup(item, change);
	}
}
