/*
 * Passes when the expected flag matches whether the comix interface is active; entering the state
 * does no setup.
 */
using UnityEngine;

namespace StateMachine.Condition
{
	[Info( category="Game.Comix",
	description="Is comix run",
	       url = "Link")]
	public class IsComix : StateCondition{
		public BoolParameter value;
		public override void OnEnter() {}

		public override bool Validate () {
			return this.value.Value == Singleton<ComixInterface>.instance.isActive;
		}
	}
}
