/*
 * On entering its state, tells CutSceneController to destroy the current cut-scene.
 */
using System;
using StateMachine;

namespace StateMachine.Action {
	[Info (
	category = "Game.CutScene",
	description = "Stop current cut-scene",
	url = "Link"
	)]
	[Serializable]
	public class CutSceneEnd : StateAction {
		public override void OnEnter() {
			CutSceneController.DestroyCutScene ();
		}
	}
}
