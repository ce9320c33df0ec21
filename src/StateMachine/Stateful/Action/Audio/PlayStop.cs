/*
 * Stateful action that plays or stops a sound at the target object. Looped sounds are registered
 * under the object's Reference id so that Stop can end them. One-shot sounds play only when the
 * action is not persistent. Stop clears the clip, which routes execution into the stop branch.
 */
using UnityEngine;

using StateMachine;
using StateMachine.Stateful.Action.Audio;
using System.Xml.Serialization;

namespace StateMachine.Stateful.Action.Audio
{
	[StateArguments("audioPlayStop")]
	[Info(category = "Game.Audio")]
	public class PlayStop : StatefulAction
	{
		public enum AudioAction
		{
			Play,
			Stop
		}

		[Compound(AudioAction.Play, "loop", "clip", "volume")]
		[Compound(AudioAction.Stop)]
		[PropertyValue]
		public AudioAction action;
		[AssetReference(typeof(AudioClip), true), PropertyValue, HideInInspector]
		public string clip;
		[PropertyValue, HideInInspector]
		public BoolParameter loop;
		[PropertyValue, DefaultValue(1f), HideInInspector]
		public FloatParameter volume;

		public override void Execute (GameObject go)
		{
			if (action == AudioAction.Stop)
			{
				// Clearing the clip here makes the empty-clip branch below call Stop; these fields
				// stay changed on this action instance.
				clip = string.Empty;
                loop.Value = false;
			}
			string id = go.GetComponent<Reference>().InstanceUID;
			if (!string.IsNullOrEmpty(clip))
			{
                AudioClip audio = AssetReferenceInfo.GetAsset<AudioClip>(clip);
                // Looped playback runs even for persistent actions and is keyed by the id, so a
                // later Stop finds it.
                if (loop.Value)
                {
                    AudioManager.instance.PlayLooped(audio, go.transform.position, id, volume.Value);
                }
                else if (!persistent)
                {
                    // A one-shot play is skipped when the action is persistent.
                    AudioManager.instance.Play(audio, go.transform.position, volume.Value);
                }
			}
			else
			{
				// Also reached by Play mode when no clip is set.
				AudioManager.instance.Stop(id);
			}
		}
	}
}
