/*
 * On entering its state, writes the text value to the Logging instance at the selected level,
 * which is Debug by default.
 */
using System;
using StateMachine;
using StateMachine.Condition;
using UnityEngine;

namespace StateMachine.Action.DebugActions {
	[Info (
		category = "Game.Debug",
		description = "Trace text to console",
		url = "Link"
	)]
	public class TraceText : StateAction {
		public enum TraceLevel {
			Append,
			Log,
		}

		[Tooltip("Text to show")]
		public StringParameter text;

		public LogLevel level = LogLevel.Debug;

		public override void OnEnter() {
			Logging.instance.Log (level, text.Value);
		}
	}
}
