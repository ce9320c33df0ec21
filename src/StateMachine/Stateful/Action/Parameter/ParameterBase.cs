/*
 * Abstract base for state actions that write parameters, holding a hidden parameter name.
 */
using UnityEngine;

using StateMachine.Action;
using StateMachine.Action.Audio;

using GameObject = UnityEngine.GameObject;
using Color = UnityEngine.Color;
using Resources = UnityEngine.Resources;

namespace StateMachine.Stateful.Action.Parameter
{
	[Info(category = "")]
	public abstract class ParameterBase : global::StateMachine.Action.StateAction
	{
	    [HideInInspector]
		public StringParameter parameterName;
	}
}
