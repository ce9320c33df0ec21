/*
 * Keeps the event system singleton alive by making its destroy call do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class EventSystemSingleton : Singleton<EventSystemSingleton>
{
	public override void DestroySingleton() {
		//do not delete
	}
}
