/*
 * Adds one unit of the referenced game item to the inventory on state entry, wrapping it in a
 * fresh CountedItem; a reference that doesn't resolve does nothing.
 */
using UnityEngine;

namespace StateMachine.Action
{
	[Info( category = "Game.Item",
	       description = "Gives Item to player",
	       url = "Link")]
	public class GiveItem : StateAction {
		[ItemFilter]
		[Tooltip("Item to give")]
		public ReferenceParameter item;

		public override void OnEnter() {
			GameItem gItem = Reference.GetAsset<GameItem>( item.Value );
			if( gItem != null ) {
				CountedItem toAdd = ScriptableObject.CreateInstance<CountedItem>();
				toAdd.gameItem = gItem;
				toAdd.count = 1;
				Singleton<Inventory>.instance.AddItem<CleaningTraffic>( toAdd );
			}
		}
	}
}
