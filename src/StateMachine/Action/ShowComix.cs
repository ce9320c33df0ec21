/*
 * Builds a ComixInfo from the image UID, the no-skip time and an optional caption, and hands it to
 * the comix interface.
 */
using System;
using StateMachine;
using UnityEngine;

namespace StateMachine.Action {
	[Info (
	category = "Game.Comix",
	description = "Show/Add one comix picture",
	url = "Link"
	)]
	public class ShowComix : StateAction {
		[Obsolete]
		[Tooltip("Image")]
		[HideInInspector]
		public Sprite sprite;

		[Tooltip("Image")]
		[AssetReference(typeof(Sprite), true)]
		public string spriteUid;

		[Tooltip("No-skip time in msec")]
		public int time;

		[Tooltip ("Text")]
		public StringParameter text;

		[Tooltip("TextPosition")]
		[Obsolete, HideInInspector]
		public Sprite textpos;

		[Tooltip("TextPosition")]
		[AssetReference(typeof(Sprite), true)]
		public string textPosUid;

		[Tooltip("Font size")]
		public int fontSize = 22;

		public override void OnEnter() {		
			ComixInfo info = new ComixInfo();
			info.spriteUid = spriteUid;
			info.time = time;

			// Text, position and font size are added together, and only when a position UID is
			// set, so a caption without a position is dropped.
			if (!string.IsNullOrEmpty(textPosUid)) {
				info.text.Add(this.text.Value);
				info.AddPositionByUid(textPosUid);
				info.fontSize.Add(this.fontSize);
			}
			Singleton<ComixInterface>.instance.Add(info);
		}
	}
}
