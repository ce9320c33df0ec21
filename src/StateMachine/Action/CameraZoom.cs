/*
 * On entering its state, sets the camera field-of-view multiplier to zoom over time seconds with
 * the chosen easing.
 */
using System;
using StateMachine;
using UnityEngine;

namespace StateMachine.Action {
	[Info (
		category = "Game.CutScene",
		description = "Set camera field of view multiplier",
		url = "Link"
		)]
	public class CameraZoom : StateAction {
		[Tooltip ("Field of view multiplier")]
		public FloatParameter zoom;

		[Tooltip("Time for zoom switch")]
		public FloatParameter time;

		public EasingType easing = EasingType.Linear;

		public override void OnEnter() {
			CameraSingleton.instance.SetZoom(this.zoom.Value, this.time.Value, this.easing);
		}
	}
}
