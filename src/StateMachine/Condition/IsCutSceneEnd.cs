/*
 * Passes once per cut-scene end: the first Validate to see the static end flag clears it, so other
 * checks miss it.
 */
using UnityEngine;

namespace StateMachine.Condition
{
	[Info( category="Game.CutScene",
	description="Is cut-scene end",
	       url = "Link")]
	public class IsCutSceneEnd : StateCondition{
		public override void OnEnter() {}

		public override bool Validate () {
			if(CutSceneController.isCutSceneEnd) {
				CutSceneController.isCutSceneEnd = false;
				return true;
			}
			return false;
		}
	}
}
