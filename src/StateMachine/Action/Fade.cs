/*
 * On entering its state, FadeType In opens the fade window and Out closes it with ForceClose.
 */
using System;
using StateMachine;

namespace StateMachine.Action {
	[Info (
	category = "Game.CutScene",
	description = "Fade in/out effect",
	url = "Link"
	)]
	public class Fade : StateAction {
		public enum FadeType {
			In,
			Out
		}

		public FadeType fade;

		public override void OnEnter() {
			if (fade == FadeType.In) {
				FadeWindow.instance.Open ();
			} else {
				FadeWindow.instance.ForceClose();
			}
		}
	}
}
