/*
 * Abstract base for animator actions, carrying the name of the animator parameter they change.
 */
using UnityEngine;

using StateMachine.Action;
using StateMachine.Action.Audio;

using GameObject = UnityEngine.GameObject;
using Color = UnityEngine.Color;
using Resources = UnityEngine.Resources;

namespace StateMachine.Stateful.Action.Animator
{
	[Info(category = "Game.Animator")]
	public abstract class AnimatorAction : StatefulAction
	{
		public StringParameter parameterName;
    }
}
