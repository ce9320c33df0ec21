/*
 * On entering its state, adds a line of text to the comix interface, passing the text value, the
 * font size and the sprite UID that sets the text position.
 */
using System;
using StateMachine;
using UnityEngine;

namespace StateMachine.Action {
	[Info (
	category = "Game.Comix",
	description = "Additional text on last picture",
	url = "Link"
	)]
	public class AddComixText : StateAction {
		[Tooltip ("Text")]
		public StringParameter text;

		[Tooltip("TextPosition")]
		[HideInInspector]
		[Obsolete]
		public Sprite textpos;

		[Tooltip("TextPosition")]
		[AssetReference(typeof(Sprite), true)]
		public string textPosUid;

		[Tooltip("FontSize")]
		public int fontSize = 22;

		public override void OnEnter() {
			Singleton<ComixInterface>.instance.AddText(this.text.Value, fontSize, textPosUid);
		}
	}
}
