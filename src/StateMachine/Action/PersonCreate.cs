/*
 * On entering its state, asks CutSceneController to create a person with the given name at the
 * anchor named by placeRespawn. PersonMove and PersonDestroy pass the same name to the controller.
 */
using System;
using UnityEngine;
using StateMachine;

namespace StateMachine.Action {
	[Info (
	category = "Game.CutScene",
	description = "Create new personage",
	url = "Link"
	)]
	public class PersonCreate : StateAction {
		[Tooltip ("Person prefab")]
		public GameObject personPrefab;

		[Tooltip("Name of new person")]
		public StringParameter personName;

		[Tooltip ("Place (anchor)")]
		[GameObjectFilter(ReferenceFilterScope.CurrentScene, ReferenceLabel.Anchor)]
		public StringParameter placeRespawn;

		public override void OnEnter() {
			CutSceneController.CreatePerson (personName.Value, placeRespawn.Value);
		}		
	}
}
