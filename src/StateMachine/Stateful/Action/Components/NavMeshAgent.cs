/*
 * Stateful action that enables or disables every NavMeshAgent on the object and its children.
 */
using UnityEngine;

using StateMachine.Action;
using StateMachine.Action.Audio;

using GameObject = UnityEngine.GameObject;
using Color = UnityEngine.Color;
using Resources = UnityEngine.Resources;

namespace StateMachine.Stateful.Action.Components
{
    [Info(category = "Game.Object")]
	[StateArguments("navmeshagent", "active")]
    public class NavMeshAgent : StatefulAction
    {
		public BoolParameter active;
		public override void Execute(GameObject go)
		{
			// Unity's default GetComponentsInChildren includes the object itself but skips
			// inactive children.
			var agents = go.GetComponentsInChildren<UnityEngine.NavMeshAgent>();
			foreach (var agent in agents)
			{
				agent.enabled = active.Value;
			}
		}
    }
}
