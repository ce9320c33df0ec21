/*
 * Pitches the camera by tangage degrees relative to its default rotation and keeps its position,
 * over time seconds with linear easing, after logging that the action is obsolete.
 */
using System;
using StateMachine;
using UnityEngine;

namespace StateMachine.Action {
	[Info (
	category = "Game.CutScene",
	description = "Set camera tangage angle",
	url = "Link"
	)]
	public class CameraTangage : StateAction {
		[Tooltip("Tangage in degree's +-45")]
		public FloatParameter tangage;

		[Tooltip("Time for tangage switch")]
		public FloatParameter time;

		public override void OnEnter() {			
			Debug.Log ("CameraTangage action is obsolete. Use CameraAlign or CameraFocus");

			var cam = CameraSingleton.instance;
			// Example: a tangage of 10 turns the default orientation 10 degrees about its own X
			// axis.
			Quaternion rot = cam.defaultRotation * Quaternion.Euler (tangage.Value, 0f, 0f);
			cam.AlignWith (cam.transform.position, rot, this.time.Value, EasingType.Linear);
		}
	}
}
