/*
 * State action that, on entering its state, switches the audio manager's theme to the configured
 * clip at the configured volume.
 */
using UnityEngine;

using StateMachine;
using StateMachine.Action;
using StateMachine.Stateful.Action.Audio;
using System.Xml.Serialization;
using StateMachine.Stateful.Action;

namespace StateMachine.Action.Audio
{
	[Info(category = "Game.Audio")]
	public class ChangeTheme : StateAction
	{
		public enum CurrentCustomSwitch {
			Current,
			Custom
		}

		public enum MusicScope
		{
			Global,
			Location,
			Scene
		}

		[AssetReference(typeof(AudioClip), true)]
		public string clip;

		[DefaultValue(1f)]
		public FloatParameter volume;

		public override void OnEnter ()
		{
			// The third argument is a fixed 2f passed to every call, while the volume comes from
			// the parameter, which defaults to 1.
			AudioManager.instance.ChangeTheme(clip, volume.Value, 2f);
		}
	}
}
