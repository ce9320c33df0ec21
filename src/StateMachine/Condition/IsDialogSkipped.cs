/*
 * Passes while the dialog interface reports isNext; it does no setup on state entry and never
 * resets that flag.
 */
using UnityEngine;

namespace StateMachine.Condition
{
	[Info( category="Game.CutScene",
	description="Is dialog replica skipped by user (tap|next)",
	       url = "Link")]
	public class IsDialogSkipped : StateCondition{
		public override void OnEnter() {}

		public override bool Validate () {
			return Singleton<DialogInterface>.instance.isNext;
		}
	}
}
