/*
 * Stateful action that enables or disables the object's InteractiveObject behaviour.
 */
using UnityEngine;

using StateMachine.Action;
using StateMachine.Action.Audio;

using GameObject = UnityEngine.GameObject;
using Color = UnityEngine.Color;
using Resources = UnityEngine.Resources;

namespace StateMachine.Stateful.Action.Interactive
{
    [Info(category = "Game.Interaction")]
	[StateArguments("interactive::enabled", "Enabled")]
	public class SetEnabled : StatefulAction
    {
        public BoolParameter Enabled;

		public override void Execute(GameObject go)
		{
			var behaviour = go.GetComponent<InteractiveObject>();
			// Objects without an InteractiveObject are left untouched and produce no warning.
			if (behaviour != null)
			{
				behaviour.enabled = Enabled.Value;
			}
        }
    }
}
