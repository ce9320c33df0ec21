/*
 * Finds the NavMeshAgent on this object or a parent at Start, then sets its speed.
 */
using UnityEngine;

public class NavSpeedChanger : MonoBehaviour
{
	private UnityEngine.NavMeshAgent agent;

	private void Start()
	{
		agent = GetComponentInParent<UnityEngine.NavMeshAgent>();
	}

	private void ChangeSpeed(float navSpeed)
	{
		agent.speed = navSpeed;
	}
}
