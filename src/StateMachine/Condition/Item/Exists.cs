/*
 * Passes when the inventory count of a referenced item is at or above a required count, or below
 * that count when exists is false.
 */
using UnityEngine;

namespace StateMachine.Condition.Item
{
	[System.Serializable]
	[Info( category="Game.Item",
	description="Player has no item (from current scene) in inventory")]
	public class Exists : StateCondition {
		[Tooltip("Item to test.")]
		[ItemFilter]
		[RequiredField(requiredType = DefaultReference.Required, editableDefault = true, editableValue = true)]
		public ReferenceParameter item;
		[RequiredField(requiredType = DefaultReference.Required, editableDefault = true, editableValue = true)]
		[Tooltip("Is item exists")]
		public BoolParameter exists;
		[RequiredField(requiredType = DefaultReference.Required, editableDefault = true, editableValue = true)]
		[DefaultValue(1)]
		[Tooltip("Required item count to pass condition")]
		public IntParameter count;
		
		public override bool Validate(){
			GameItem gameItem		= Reference.GetAsset<GameItem>( this.item.Value );
			// An unresolved item reference fails whatever exists holds, after a warning that names
			// the behaviour and state.
			if( gameItem == null ) {
				Debug.LogWarning("You check item existance, but no item provided as argument on " + this.stateMachine.behaviour.name + " (" + this.stateMachine.behaviour.currentState.name + ")");
				return false;
			}
			CountedItem invItem		= Singleton<Inventory>.instance.GetItem( this.item.Value );
			// Without a count parameter the threshold is 1, so the check becomes plain presence or
			// absence.
			int reqCount			= this.count != null ? this.count.Value : 1;
			// Example: with count 3 and 2 held, the condition passes only when exists is false;
			// with 3 held, it passes only when exists is true.
			if( this.exists.Value && invItem.count >= reqCount ) {
				return true;
			}
			if( !this.exists.Value && invItem.count < reqCount ) {
				return true;
			}
			return false;
		}
	}
}
