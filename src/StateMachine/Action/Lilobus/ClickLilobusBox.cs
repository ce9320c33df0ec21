/*
 * Forwards a box click to LilobusController on state entry, identified by the owning behaviour's
 * instance UID.
 */
using UnityEngine;

namespace StateMachine.Action.Lilobus
{
	[Info( category = "Game.Lilobus",
	description = "Call action for click on box.",
	url = "Link")]
	public class ClickLilobusBox : StateAction {
		public override void OnEnter(){
			LilobusController.ClickBox( stateMachine.behaviour.InstanceUID );
		}
	}
}
