/*
 * On entering its state, sets the Shaking flag on the camera's Animator and starts a coroutine on
 * the Scheduler that clears the flag after time seconds. The cameraAnimator field carries the
 * animator from OnEnter to that coroutine.
 */
using System;
using System.Collections;
using StateMachine;
using StateMachine.Condition;
using UnityEngine;

namespace StateMachine.Action {
	[Info (
	category = "Game.CutScene",
	description = "Set camera shaking",
	url = "Link"
	)]
	public class CameraShake : StateAction {
		[Tooltip ("Time for shake")]
		public FloatParameter time;

		private Animator cameraAnimator;

		public override void OnEnter ()
		{
			cameraAnimator = CameraSingleton.instance.GetComponent<Animator> ();
			cameraAnimator.SetBool ("Shaking", true);

			Scheduler.instance.StartCoroutine (StopShaking ());
		}

		private IEnumerator StopShaking() {
			yield return new WaitForSeconds (this.time.Value);
			this.cameraAnimator.SetBool ("Shaking", false);
		}
	}
}
