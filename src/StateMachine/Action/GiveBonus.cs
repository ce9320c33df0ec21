/*
 * Grants a configured bonus when its state is entered. Storage.GiveBonus is asked for the bonus
 * under a key built from the behaviour's instance UID, the state id and this action's position
 * among the state's GiveBonus actions. Each returned item is animated and added to the inventory,
 * and the Lilobus interface is refreshed if it exists and is enabled.
 */
using UnityEngine;
using System.Linq;

namespace StateMachine.Action
{
	[Info( category = "Game.Item",
	description = "Gives Bonus to player",
	url = "Link")]
	public class GiveBonus : StateAction {
		[Tooltip("Bonus to give")]
		[BonusFilter]
		public ReferenceParameter bonus;

		public override void OnEnter() {
			if( string.IsNullOrEmpty(bonus.Value) ) {
				GameObject go = stateMachine.behaviour.gameObject;
				Debug.LogError("No bonus seted for " + go, go);
				return;
			}

			string behaviourUID = stateMachine.behaviour.InstanceUID;
			State currentState = stateMachine.behaviour.currentState;
			int number = 0;
			// Counts the GiveBonus actions placed before this one, so the first yields 0 and the
			// third yields 2; this keeps two bonus actions in one state from sharing a key.
			var actions = from a in currentState.actions where a is GiveBonus select a;
			foreach( GiveBonus a in actions ) {
				if( a == this ) {
					break;
				}
				number++;
			}

			Bonus bonusInfo = Storage.GiveBonus(behaviourUID, currentState.id + number, bonus.Value);

			foreach( CountedItem item in bonusInfo.items ) {
                // '<CleaningTraffic>' used intentionally for causes of GPRO-69
				var animationProcess = UIAnimation.AnimateItemAppearance(item, stateMachine.behaviour.gameObject);
                Singleton<Inventory>.instance.AddItem<CleaningTraffic>(item, false, animationProcess).WithSpecificSource( stateMachine.behaviour.name );
			}
			if( Singleton<LilobusInterface>.HasInstance && Singleton<LilobusInterface>.instance.isActiveAndEnabled ) {
				Singleton<LilobusInterface>.instance.UpdateBoxes();
			}
		}
	}
}
