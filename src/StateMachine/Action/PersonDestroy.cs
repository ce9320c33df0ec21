/*
 * On entering its state, asks CutSceneController to destroy the person with the given name.
 */
using System;
using UnityEngine;
using StateMachine;

namespace StateMachine.Action {
	[Info (
	category = "Game.CutScene",
	description = "Destroy personage",
	url = "Link"
	)]
	public class PersonDestroy : StateAction {
		[Tooltip ("Person name")]
		public StringParameter personName;

		public override void OnEnter() {
			CutSceneController.DestroyPerson (personName.Value);
		}
	}
}
