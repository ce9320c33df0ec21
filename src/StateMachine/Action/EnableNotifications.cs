/*
 * On entering its state, enables notifications and then finishes the action at once.
 */
using System;
using StateMachine;
using UnityEngine;

namespace StateMachine.Action {
    [Info (
	category = "Game.Popup",
	description = "Show 'Rate Us' popup window",
	url = "Link"
	)]
	public class EnableNotifications : StateAction
	{
		public override void OnEnter ()
		{
			Notifications.Enable ();
			this.Finish ();
		}
	}
}
