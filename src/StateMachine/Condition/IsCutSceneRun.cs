/*
 * Passes when the expected flag matches CutSceneController's static running flag; entering the
 * state does no setup.
 */
using UnityEngine;

namespace StateMachine.Condition
{
	[Info( category="Game.CutScene",
	description="Is cut-scene run",
	       url = "Link")]
	public class IsCutSceneRun : StateCondition{
		public BoolParameter Value;
		public override void OnEnter() {}

		public override bool Validate () {
			return Value.Value == CutSceneController.isCutSceneRun;
		}
	}
}
