// Stand-in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public partial class NavMeshAgent : Behaviour
	{
		public float speed { get; set; }
		public Vector3 velocity { get; set; }
		public void Resume() { throw new NotImplementedException(); }
		public bool SetDestination(Vector3 target) { throw new NotImplementedException(); }
		public void Stop() { throw new NotImplementedException(); }
		public bool Warp(Vector3 newPosition) { throw new NotImplementedException(); }
	}
}
