/*
 * On entering its state, asks the cut-scene controller to reset the camera over time seconds, 0.2
 * by default, with the chosen easing.
 */
using System;
using UnityEngine;
using StateMachine;

namespace StateMachine.Action {
	[Info (
	category = "Game.CutScene",
	description = "Reset camera",
	url = "Link"
	)]
	public class CameraReset : StateAction {
		[DefaultValue(0.2f)]
		public FloatParameter time;
		public EasingType easing = EasingType.Linear;

		public override void OnEnter() {
			CutSceneController.ResetCamera (time.Value, easing);
		}
	}
}
