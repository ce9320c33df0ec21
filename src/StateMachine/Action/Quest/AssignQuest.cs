/*
 * Resolves the quest reference and hands it to QuestManager on state entry, then highlights the
 * quest button. A missing quest logs a warning and disables this action instead.
 */
using UnityEngine;
using System;

namespace StateMachine.Action.Quest
{
	[Info( category = "Game.Quest",
	description= "Assign quest to player.",
	url = "Link")]
	public class AssignQuest : StateAction {
		[QuestFilter()]
		public ReferenceParameter quest;
		public override void OnEnter() {
			global::Quest questToAssign = Reference.GetAsset<global::Quest>( quest.Value );
			if( questToAssign == null ) {
				Debug.LogWarning("No quest provided for AssignQuest action", this.stateMachine.behaviour);
				this.enabled = false;
				return;
			}
			Singleton<QuestManager>.instance.AssignQuest( questToAssign );
			Singleton<GameInterface>.instance.HighlightQuestButton( true );
		}
	}
}
