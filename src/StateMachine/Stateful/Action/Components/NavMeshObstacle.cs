/*
 * Stateful action that enables or disables every NavMeshObstacle on the object and its children.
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
	[StateArguments("navmeshobstacle", "active")]
	public class NavMeshObstacle : StatefulAction
	{
		public BoolParameter active;
		public override void Execute(GameObject go)
		{
			// Unity's default GetComponentsInChildren includes the object itself but skips
			// inactive children, so obstacles on those keep their state.
			var obstacles = go.GetComponentsInChildren<UnityEngine.NavMeshObstacle>();
			foreach (var obstacle in obstacles)
			{
				obstacle.enabled = active.Value;
			}
		}
	}
}
