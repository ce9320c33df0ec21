// Stand-in for the Unity engine.

namespace UnityEngine
{
	// Walks its transform in a straight line to the destination at its speed, facing the way it goes.
	public partial class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public Vector3 velocity { get; set; }
		Vector3 destination;
		bool hasPath, stopped;
		public void Resume() { stopped = false; }
		public bool SetDestination(Vector3 target)
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
				return false;
			}
			destination = target;
			hasPath = true;
			return true;
		}
		public void Stop() { stopped = true; velocity = Vector3.zero; }
		/// <summary>
		/// Always succeeds here; Unity's Warp returns false when the position is not near the
		/// NavMesh.
		/// </summary>
		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			hasPath = false;
			velocity = Vector3.zero;
			return true;
		}
		void OnDisable() { hasPath = false; velocity = Vector3.zero; }
		void Update()
		{
			if (!hasPath || stopped || Time.deltaTime <= 0f)
				return;
			Vector3 from = transform.position;
			Vector3 to = Vector3.MoveTowards(from, destination, speed * Time.deltaTime);
			Vector3 flat = new Vector3(to.x - from.x, 0f, to.z - from.z);
			if (flat.sqrMagnitude > 1E-08f)
				transform.rotation = Quaternion.LookRotation(flat);
			transform.position = to;
			velocity = (to - from) / Time.deltaTime;
			if (to == destination)
			{
				hasPath = false;
				velocity = Vector3.zero;
			}
		}
	}
}
