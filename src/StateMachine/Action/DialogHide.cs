/*
 * On entering its state, hides the dialog interface.
 */
using System;
using StateMachine;

namespace StateMachine.Action {
	[Info (
	category = "Game.CutScene",
	description = "Hide dialog interface",
	url = "Link"
	)]
	public class DialogHide : StateAction {
		public override void OnEnter() {
			DialogInterface.instance.Hide();
		}
	}
}
