/*
 * Opens the Rate Us popup on state entry and finishes, unless Storage already holds a non-empty
 * string under STORAGE_POPUP_RATE_US_KEY.
 */
using UnityEngine;

namespace StateMachine.Action
{
	[Info( category = "Game.Popup",
	description = "Show 'Rate Us' popup window",
	url = "Link")]
	public class PopupRateUs : StateAction {
		public const string STORAGE_POPUP_RATE_US_KEY	= "sysPopupRateUs";

		public override void OnEnter() {
			if( Storage.GetString(STORAGE_POPUP_RATE_US_KEY, string.Empty) != string.Empty ) {
				return;
			}
			Singleton<RateUsFirst>.instance.Open();
			Finish();
		}
	}
}
