/*
 * Stateful action that sets the exit icon's visibility, adding a ShowExitIcon component first when
 * the object has none.
 */
using UnityEngine;
using System.Collections;
using StateMachine;
using StateMachine.Action;

namespace StateMachine.Stateful.Action
{
	[Info(category="Game.Object"), StateArguments("exiticon", "visible")]
	public class ExitIcon : StatefulAction
	{
		public BoolParameter visible;

		public override void Execute (GameObject go)
		{
            var exit = go.GetComponent<ShowExitIcon>();
			if (exit == null)
			{
                exit = go.AddComponent<ShowExitIcon>();
			}
			// Runs the update on the Scheduler's coroutine runner, because the icon may not exist
			// yet.
			Scheduler.instance.StartCoroutine(SetVisible(exit, visible.Value));
		}
		
		IEnumerator SetVisible(ShowExitIcon exit, bool visibility)
		{
			// Waits frame by frame until the icon exists, then applies the visibility once.
			while (exit.icon == null)
			{
				yield return new WaitForEndOfFrame();
			}
            exit.icon.shouldBeVisible = visibility;
		}
	}
}
