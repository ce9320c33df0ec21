/*
 * Passes when the expected flag equals whether any of the level-up, craft, quest or message
 * windows is active.
 */
using UnityEngine;

namespace StateMachine.Condition
{
	[Info( category="Game.Window",
	description="Is any window opened now",
	       url = "Link")]
	public class IsAnyWindowOpen : StateCondition {
		public BoolParameter value;
		
		/// <summary>
		/// Entering the state does no setup; the windows are checked afresh on each Validate.
		/// </summary>
		public override void OnEnter() {}

		public override bool Validate () {
			return this.value.Value == (
													Singleton<LevelUpInterface>.instance.isActive
												||	Singleton<CraftInterface>.instance.isActive
												||	Singleton<QuestInterface>.instance.isActive
												||	Singleton<MessageWindow>.instance.isActive
				                         );
		}
	}
}
