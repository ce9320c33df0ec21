/*
 * Stops the player, then moves it to an anchor. An anchor in the current scene gets an immediate
 * warp, and an anchor in another scene starts a level change toward it.
 */
using System;
using StateMachine;
using UnityEngine;

namespace StateMachine.Action.Character {
	[Info (
	category = "Game.Character"
	)]
	public class Teleport : StateAction
	{
		[GameObjectFilter(ReferenceFilterScope.CurrentLocation, ReferenceLabel.Anchor)]
		public ReferenceParameter anchor;

		[HideInInspector]
		public bool skipMap;

		public override void OnEnter ()
		{
			var targetInfo = Reference.GetAsset<SceneObject> (anchor.Value);
			// If the anchor cannot be resolved, the action logs a warning and disables itself.
			if (targetInfo == null) {
				Debug.LogWarning ("No target set for Teleport action", this.stateMachine.behaviour);
				this.enabled = false;
				return;
			}

			PlayerController.instance.Stop ();

			if (targetInfo.SceneUID == ScenePreferences.CurrentSceneUID) {
				GameObject target = Reference.GetObject (anchor.Value);
				PlayerController.instance.Warp (target.transform);
			} else {
				// The action disables itself once the level change has been requested.
				Preloader.ChangeLevel (targetInfo.Scene, targetInfo, skipMap);
				this.enabled = false;
			}
		}
	}
}
