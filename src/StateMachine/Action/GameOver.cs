/*
 * Saves the GameOver flag in Storage. True closes all game windows and opens the game-over window,
 * and false closes that window only if an instance exists.
 */
using System;
using StateMachine;

namespace StateMachine.Action {
	[Info (
	category = "Game.Parameter",
	description = "Set game state to GameOver",
	url = "Link"
	)]
	public class GameOver : StateAction {
		[DefaultValue(true)]
		public BoolParameter active;

		public override void OnEnter() {
			Storage.SetBool ("GameOver", active.Value);
			if (active.Value) {
				GameInterface.instance.CloseAllWindows ();
				GameOverWindow.instance.Open ();
			} else if (GameOverWindow.HasInstance) {
				GameOverWindow.instance.Close();
			}
		}
	}
}
