/*
 * Copies the replica, both names, both sprite UIDs, the speaking side and the delay into the
 * shared DialogInterface, then shows the dialog. The Sprite fields marked Obsolete are hidden, and
 * only the UID strings reach the interface.
 */
using System;
using System.Linq;
using StateMachine;
using StateMachine.Condition;
using UnityEngine;

namespace StateMachine.Action {
	[Info (
	category = "Game.CutScene",
	description = "Show dialog interface",
	url = "Link"
	)]
	public class DialogShow : StateAction {
		[Tooltip("Replica")]
		public StringParameter replica;

		[Tooltip("Who says this replica")]
		public bool leftSpeak;

		[Tooltip("Left name")]
		public StringParameter titleLeft;

		[Obsolete]
		[Tooltip("Left image")]
		[HideInInspector]
        public Sprite spriteLeft;

        [Tooltip("Left image")]
        [AssetReference (typeof(Sprite), true)]
        public string spriteLeftUid;

		[Tooltip("Right name")]
		public StringParameter titleRight;

        [Obsolete]
        [Tooltip("Right image")]
        [HideInInspector]
		public Sprite spriteRight;

        [Tooltip("Right image")]
        [AssetReference (typeof (Sprite), true)]
        public string spriteRightUid;

		[Tooltip("Delay time in msec")]
		public int delayTime;

		public override void OnEnter() {
			DialogInterface.instance.text = this.replica.Value;
			DialogInterface.instance.titleLeft = this.titleLeft.Value;
			DialogInterface.instance.titleRight = this.titleRight.Value;
			DialogInterface.instance.leftSpeak = this.leftSpeak;
            DialogInterface.instance.spriteLeftUid = this.spriteLeftUid;
			DialogInterface.instance.spriteRightUid = this.spriteRightUid;
			// lastReplica is true when some transition out of the current state has an
			// IsDialogSkipped condition and leads to a state that contains a DialogHide action,
			// meaning a skip here closes the dialog.
			DialogInterface.instance.lastReplica = this.stateMachine.behaviour.currentState.transitions
				.Where(t => t.toState.actions.Where(a => a is DialogHide).Count() > 0)
				.Where(t => t.conditions.Where(n => n is IsDialogSkipped).Count() > 0).Count() > 0;
			DialogInterface.instance.delayTime = delayTime;

			// A dialog that is already open advances to the new replica; otherwise the dialog is
			// opened.
			if (DialogInterface.instance.isActive) {
				DialogInterface.instance.ShowNext();
			} else {
				DialogInterface.instance.ShowDialog();
			}
		}
	}
}
