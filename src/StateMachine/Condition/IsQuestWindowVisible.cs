/*
 * Passes when the expected flag matches whether the quest interface is active; entering the state
 * does no setup.
 */
using UnityEngine;

namespace StateMachine.Condition
{
    [Info(category = "Game.CutScene",
    description = "Is quest window showed",
    url = "Link")]
    public class IsQuestWindowVisible : StateCondition {
        public BoolParameter Value;
		public override void OnEnter() {}

		public override bool Validate () {
			return Value.Value == Singleton<QuestInterface>.instance.isActive;
		}
	}
}
