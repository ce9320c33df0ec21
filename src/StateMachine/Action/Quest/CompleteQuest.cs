/*
 * Completes the quest of the owning QuestBehaviour through QuestManager on state entry. On a state
 * machine whose behaviour is not a QuestBehaviour, it warns and disables itself.
 */
using UnityEngine;
using System;

namespace StateMachine.Action.Quest
{
	[Info( category = "Game.Quest",
	description= "Complete current quest and recieve reward.",
	url = "Link")]
	public class CompleteQuest : StateAction {
		public override void OnEnter() {
			QuestBehaviour questBehaviour = this.stateMachine.behaviour as QuestBehaviour;
			if( questBehaviour == null ) {
				Debug.LogWarning("CompleteQuest action only usable from Quest state machines");
				this.enabled = false;
				return;
			}
			Singleton<QuestManager>.instance.CompleteQuest( questBehaviour.quest );
		}
	}
}
