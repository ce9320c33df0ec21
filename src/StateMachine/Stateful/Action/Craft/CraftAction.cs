/*
 * Abstract base for craft actions; its target picker searches the current location for objects
 * labelled as craft engines.
 */
using UnityEngine;

using StateMachine.Action;
using StateMachine.Action.Audio;

namespace StateMachine.Stateful.Action.Craft
{
	public abstract class CraftAction : StatefulAction
	{
		public override void ConfigureReferenceFilter(GameObjectFilter filter)
		{
			filter.SetupSearchPattern(ReferenceFilterScope.CurrentLocation, ReferenceLabel.CraftEngine);
		}
    }
}
