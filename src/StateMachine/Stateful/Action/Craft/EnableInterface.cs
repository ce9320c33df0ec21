/*
 * Stateful craft action that turns the CraftEngine interface on or off and sets its icon distance
 * behaviour.
 */
using UnityEngine;

using StateMachine.Stateful.Action.Craft;
using StateMachine.Action;
using StateMachine.Action.Audio;

namespace StateMachine.Stateful.Action.Craft
{
	[Info(category="Game.Craft"), StateArguments("craft::ebabled", "enableInterface")]
	public class EnableInterface : CraftAction
	{
		public BoolParameter enableInterface;
		[Tooltip("Does icon visibility depends on distance from character")]
		public bool iconIgnoreDistance = true;

		public override void Execute (GameObject go)
		{
            var engine = go.GetComponent<CraftEngine>();
			if (engine == null)
			{
                // Objects without a CraftEngine only produce an error log.
                Debug.LogError("There is no CraftEngine component, but Craft.EnableInterface action executed", go);
                return;
			}
			// Assigned before the enable or disable call, so the setting is already in place when
			// that call runs.
			engine.iconIgnoreDistance = iconIgnoreDistance;
			if (enableInterface.Value)
			{
				engine.EnableInterface();
			}
			else
			{
				engine.DisableInterface();
			}
		}
	}
}
