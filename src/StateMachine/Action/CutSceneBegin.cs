/*
 * On entering its state, starts the given cut-scene state machine through CutSceneController,
 * passing the instance UID of the behaviour that owns this action.
 */
using System;
using StateMachine;
using UnityEngine;

namespace StateMachine.Action {
	[Info (
	category = "Game.CutScene",
	description = "Start cut-scene",
	url = "Link"
	)]
	public class CutSceneBegin : StateAction {
		[Tooltip ("Cut-Scene logic for start")]
		public StateMachine cutScene;

		public override void OnEnter() {
			CutSceneController.CreateCutScene (cutScene, this.stateMachine.behaviour.InstanceUID);
		}
	}
}
