/*
 * Builds a StatisticsInfo from the five inspector strings and sends it through
 * RemoteStatistic.SendCustomEvent each time the state is entered.
 */
using UnityEngine;

namespace StateMachine.Action.Upsight
{
	[Info( category="Game.Upsight",
	description="Send custom event to Upsight.",
	url = "Link")]
	public class TrackCustomEvent : StateAction{
		public string st1;
		public string st2;
		public string st3;
		public string n;
		public string data;
		
		public override void OnEnter() {
			StatisticsInfo info = new StatisticsInfo(st1, st2, st3, n, data);
			RemoteStatistic.SendCustomEvent( info );
		}
	}
}
