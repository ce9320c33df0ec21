/*
 * Waits frame by frame until Storage reports ready, then logs each stateful action state loaded
 * for this object's Reference instance UID.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Reference))]
public class TraceActions : MonoBehaviour
{
	IEnumerator Start()
	{
		while (!Storage.Ready)
			yield return new WaitForEndOfFrame();
		var InstanceUID = GetComponent<Reference>().InstanceUID;
		foreach (var state in StateMachine.Stateful.Action.StatefulAction.LoadAll(InstanceUID))
		{
			Debug.Log("Loaded state: " + state);
		}
	}
}
