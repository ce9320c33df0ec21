/*
 * Passes when the expected flag matches Storage.IsCommit, the storage commit state; entering the
 * state does no setup.
 */
using UnityEngine;

namespace StateMachine.Condition
{
	[Info( category="Game.Interaction",
	description="Is Storage within commit",
	       url = "Link")]
	public class IsFreeActionsLock : StateCondition{
		public BoolParameter value;
		
		public override void OnEnter() {}

		public override bool Validate () {
			return this.value.Value == Storage.IsCommit;
		}
	}
}
