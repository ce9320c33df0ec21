using UnityEngine;

public class UntrackableTraffic : ItemTraffic {

	/* домен для трафика, который трекать не надо, но обрабатывать требуется */
	
	public override void Setup(GameItem item, int change) {
	}
	
}
