/*
 * On entering its state, moves the camera to the position and rotation of a camera anchor in the
 * current scene over the given time with the chosen easing.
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
	public class CameraAlign : StateAction {
		[Tooltip ("Target anchor")]
		[GameObjectFilter (ReferenceFilterScope.CurrentScene, ReferenceLabel.CameraAnchor)]
		public ReferenceParameter anchor;

		[Tooltip("Time for zoom switch")]
		public FloatParameter time;

		public EasingType easing = EasingType.Sine;

		public override void OnEnter ()
		{
			Transform dstTransform = Reference.GetObject <Transform>(anchor.Value);
			// If the anchor is missing, the action logs a warning and disables itself instead of
			// moving the camera.
			if (dstTransform == null) {
				UnityEngine.Debug.LogWarning ("Unable to align camera, anchor not found on scene");
				this.enabled = false;
				return;
			}

			CameraSingleton.instance.AlignWith (dstTransform.position, dstTransform.rotation, time, easing);
		}
	}
}
