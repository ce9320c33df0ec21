/*
 * On entering its state, asks CutSceneController to move the named person to the anchor given by
 * anchorTarget.
 */
using System;
using UnityEngine;
using StateMachine;

namespace StateMachine.Action {
	[Info (
	category = "Game.CutScene",
	description = "Move personage",
	url = "Link"
	)]
	public class PersonMove : StateAction {
		[Tooltip ("Name of person for moving")]
		public StringParameter personName;

		[Tooltip ("Place (anchor)")]
		[GameObjectFilter(ReferenceFilterScope.CurrentScene, ReferenceLabel.Anchor)]
		public StringParameter anchorTarget;

		public override void OnEnter() {
			CutSceneController.MovePerson (personName.Value, anchorTarget.Value);
		}
	}
}
