/*
 * Changes only the dialog fields that have non-empty values and leaves the others as they are,
 * then advances to the next replica.
 */
using System.Linq;
using StateMachine.Condition;

namespace StateMachine.Action {
	[Info (
	category = "Game.CutScene",
	description = "Update dialog (only non-empty strings will be changed)",
	url = "Link"
	)]
	public class DialogUpdate : DialogShow {

		public override void OnEnter() {			
			// Example: an empty replica with a new titleLeft keeps the current text and replaces
			// only the left name.
			if (!string.IsNullOrEmpty (this.replica.Value))
				DialogInterface.instance.text = this.replica.Value;
			
			if (!string.IsNullOrEmpty (this.titleLeft.Value))
				DialogInterface.instance.titleLeft = this.titleLeft.Value;

			if (!string.IsNullOrEmpty (this.titleRight.Value))
				DialogInterface.instance.titleRight = this.titleRight.Value;
			
			// leftSpeak, lastReplica and delayTime are always overwritten, because a bool or an
			// int has no empty value to skip.
			DialogInterface.instance.leftSpeak = this.leftSpeak;

			if (!string.IsNullOrEmpty (this.spriteLeftUid)) {
				DialogInterface.instance.spriteLeftUid = this.spriteLeftUid;
			}

			if (!string.IsNullOrEmpty (this.spriteRightUid)) {
				DialogInterface.instance.spriteRightUid = this.spriteRightUid;
			}

			DialogInterface.instance.lastReplica = this.stateMachine.behaviour.currentState.transitions
				.Where(t => t.toState.actions.Where(a => a is DialogHide).Count() > 0)
				.Where(t => t.conditions.Where(n => n is IsDialogSkipped).Count() > 0).Count() > 0;
			DialogInterface.instance.delayTime = delayTime;

			DialogInterface.instance.ShowNext ();
		}	
	}
}
