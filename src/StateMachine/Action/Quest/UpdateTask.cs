/*
 * Sets the owning quest's task to the configured string parameter, saves it and highlights the
 * quest button on state entry; outside a QuestBehaviour it warns and disables itself.
 */
using UnityEngine;
using System;

namespace StateMachine.Action.Quest
{
	[Info( category = "Game.Quest",
	description= "Update Task for current quest",
	url = "Link")]
	public class UpdateTask : StateAction {
		public StringParameter task;
		public override void OnEnter() {
			QuestBehaviour questBehaviour = this.stateMachine.behaviour as QuestBehaviour;
			if( questBehaviour == null ) {
				Debug.LogWarning("Update task only usable from Quest state machines");
				this.enabled = false;
				return;
			}
			questBehaviour.quest.task = task;
			questBehaviour.quest.SaveTask();
			Singleton<GameInterface>.instance.HighlightQuestButton( true );
		}
	}
}
