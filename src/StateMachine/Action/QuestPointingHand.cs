/*
 * Spawns a pointing-hand prefab as a child of the quest button's animation object on state entry.
 */
using UnityEngine;

namespace StateMachine.Action
{
	[Info( category = "Game.Tutorial",
	description = "Show PointingHand over quest button",
	url = "Link")]
	public class QuestPointingHand : StateAction {
		public override void OnEnter() {
			Transform placeholder = Singleton<GameInterface>.instance.questButtonAnimation.transform;

			if( placeholder == null ) {
				Debug.LogWarning("No placeholder found for quest pointing hand");
				return;
			}
            
            GameObject hand = Object.Instantiate( GamePreferences.instance.pointingHandQuest );
			// Passing false keeps the prefab's local layout instead of its world position, and the
			// zero anchored position below centres it on the placeholder's anchor.
			hand.transform.SetParent(placeholder.transform, false);
			// The hand's animator receives the interface visibility only once, at spawn time.
			hand.GetComponent<Animator>().SetBool("interfaceVisible", Singleton<GameInterface>.instance.visible );
			hand.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		}
	}
}
