/*
 * On entering its state, turns the camera in place toward a character over focusTime with the
 * chosen easing.
 */
using System;
using UnityEngine;
using StateMachine;

namespace StateMachine.Action {
	[Info (
	category = "Game.CutScene",
	description = "Set focus target",
	url = "Link"
	)]
	public class CameraFocus : StateAction {
		[Compound(CharacterType.Hero)]
		[Compound(CharacterType.Enemy)]
		[Compound(CharacterType.Custom, "customCharacter")]
		public CharacterType character;

		[GameObjectFilter(ReferenceFilterScope.CurrentLocation, ReferenceLabel.Interactive), HideInInspector]
		public ReferenceParameter customCharacter;

		[Tooltip("Time for focus switch")]
		public FloatParameter focusTime;

		public EasingType easing = EasingType.Linear;

		public override void OnEnter ()
		{
			// Only Hero uses the player; every other value, Enemy included, resolves
			// customCharacter, so that reference must be set for them.
			GameObject target = (character != CharacterType.Hero) ? Reference.GetObject(customCharacter.Value) : PlayerController.instance.gameObject;
			if (target == null) {
				UnityEngine.Debug.LogWarning ("Can't find character for FocusCamera action", this.stateMachine.behaviour);
				return;
			}

			UIAttachment attach = target.GetComponent <UIAttachment>();
			// When a UIAttachment is present, its pivot is the look-at point instead of the
			// transform origin.
			Vector3 focusPos = (attach != null) ? attach.pivot : target.transform.position;
			// The current camera position is both the start and the goal, so AlignWith changes
			// only the rotation.
			Vector3 lookFrom = CameraSingleton.instance.transform.position;
			Quaternion rot = Quaternion.LookRotation(focusPos - lookFrom);

			CameraSingleton.instance.AlignWith(lookFrom, rot, this.focusTime.Value, this.easing);
		}
	}
}
