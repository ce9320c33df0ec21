/*
 * Moves a character over the NavMesh to a clicked point or to an interactive object and records
 * the chosen target in a state machine. The machine is run by a StateMachineBehaviour that Awake
 * adds. SetTarget picks the destination in one of three ways: a plain position, the object's
 * custom interaction offset, or the shortest complete path to one of the points sampled by the
 * object's NavMeshHelper. It writes "Target", "DoRotate" and "TargetRotation" into the running
 * machine. When a NavMeshObstacle is present, the character swaps between obstacle and agent: the
 * obstacle is on while idle and the agent is on while moving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StateMachine;

public class CharacterNavigator : MonoBehaviour {	
	NavMeshAgent agent;
    NavMeshObstacle obstacle;
	StateMachine.StateMachineBehaviour behaviour;
	public StateMachine.StateMachine controller;
	
	public GameObject currentTarget;
	
	/// <summary>
	/// Parameters are written to the behaviour's executingStateMachine, not to controller itself.
	/// It can be null, which Stop checks for.
	/// </summary>
	StateMachine.StateMachine machine{
		get{
            return this.behaviour.executingStateMachine;
		}
	}
	
	// Use this for initialization
	void Awake () {	
		this.agent = this.GetComponent<NavMeshAgent>();
        this.obstacle = this.GetComponent<NavMeshObstacle>();
		// controller is copied into the new behaviour here, so assigning controller after Awake
		// does not reach the behaviour.
		this.behaviour = this.gameObject.AddComponent<StateMachine.StateMachineBehaviour>();
		this.behaviour.stateMachine = this.controller;
	}

	/// <summary>
	/// Returns the destination it chose. If "AllowMovement" is false, it returns the current
	/// position and changes nothing. skipInteraction forces the plain-position branch even for an
	/// object that has a handler.
	/// </summary>
	public Vector3 SetTarget(GameObject target, Vector3 alternativePosition, bool forceRotate = true, bool skipInteraction = false){
        if (!this.machine.GetBool("AllowMovement")){
			return this.transform.position;
		}
        if (this.obstacle != null)
        {
            // The obstacle is switched off first, and the agent is switched on only further down,
            // so the two are not enabled together.
            this.obstacle.enabled = false;
        }
        Vector3 destination;
        InteractiveObject interactive = target != null ? target.GetComponent<InteractiveObject>() : null;
        // Plain-position branch: no target, an object with no InteractiveObject, or one with no
        // main handler. The character walks to alternativePosition, and no interaction target is
        // recorded.
        if (skipInteraction || target == null || interactive == null || !interactive.hasHandler)
        {
            this.machine.SetParameter("Target", null);
            destination = alternativePosition;
            this.currentTarget = null;
            // An object with no handler still makes the character turn to match the object's own
            // rotation.
            if (target != null)
            {                
                this.machine.SetBool("DoRotate", forceRotate);
                this.machine.SetVector3("TargetRotation", target.transform.rotation.eulerAngles);
            }
        }
        else if(interactive.useCustomInteractionPosition)
        {
            Vector3 relative = interactive.customInteractionPosition;
            destination = target.transform.position + relative;
            var path = new NavMeshPath();
            if(NavMesh.CalculatePath(this.transform.position, destination, -1, path))
            {
                if(path.status == NavMeshPathStatus.PathComplete)
                {
                    this.machine.SetParameter("Target", target);
                    this.currentTarget = target;

                    this.machine.SetBool("DoRotate", forceRotate);
                    // Faces from the stand point back toward the object. For example, relative
                    // (2,0,0) gives Atan2(-2,-0) = -90°, which faces -x, toward the object.
                    Vector3 rotation = new Vector3(0, Mathf.Atan2(-relative.x, -relative.z) * Mathf.Rad2Deg, 0);
                    this.machine.SetVector3("TargetRotation", rotation);
                }                else{
                    // When the path is incomplete, the character still walks to the custom
                    // position, but with no target, so no interaction follows.
                    target = null;
                    this.machine.SetParameter("Target", null);
                    this.currentTarget = null;
                }    
            }
        }
        else
        {
            var path = this.GetShortestPathTo(target);
            if(path != null){
                this.machine.SetParameter("Target", target);
			    this.currentTarget = target;
			    // The last corner is the sampled point the path reaches. That point, not the
			    // object's pivot, becomes the destination.
			    destination = path.corners[path.corners.Length-1];
                Vector3 direction = target.transform.position - destination;
                // Turns from the stand point toward the object. For example, direction (0,0,1)
                // gives 0° and direction (1,0,0) gives 90°.
                Vector3 rotation = new Vector3(0, Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, 0);
                this.machine.SetBool("DoRotate", forceRotate);
                this.machine.SetVector3("TargetRotation", rotation);
			} else {
                // No sampled point has a complete path. The character heads for the object's pivot
                // with no target, and DoRotate and TargetRotation are left as they were.
                this.machine.SetParameter("Target", null);
                this.currentTarget = null;
				destination = target.transform.position;
			}
        }
        // With an obstacle, the agent starts after the delay in StartMovement; without one, it
        // starts in this call.
        if (this.obstacle != null)
        {
            StartCoroutine(this.StartMovement(destination));
        }
        else{
            this.agent.enabled = true;
		    this.agent.SetDestination(destination);
		    this.agent.Resume();
        }
        return destination;
	}

    IEnumerator StartMovement(Vector3 pos)
    {
        // WaitForSeconds resumes on a later frame, so the agent is never switched on in the same
        // frame that SetTarget switched the obstacle off.
        yield return new WaitForSeconds(0.05f);
        this.agent.enabled = true;
        this.agent.SetDestination(pos);
        this.agent.Resume();
    }

    /// <summary>
    /// Undoes SetTarget's swap by turning the agent off and the obstacle on. It does this only when
    /// the object has an obstacle.
    /// </summary>
    void OnIdleState()
    {
        if (this.obstacle != null)
        {
            this.agent.enabled = false;
            this.obstacle.enabled = true;
        }
    }
	
	/// <summary>
	/// Adds a NavMeshHelper to the target when it has none. It tries a path to each of the helper's
	/// sampled positions and skips paths that fail or are partial. It returns the shortest path, or
	/// null when no path is complete, including when there are no samples.
	/// </summary>
	public NavMeshPath GetShortestPathTo(GameObject target){
		var helper = target.GetComponent<NavMeshHelper>();
		if(helper == null)
			helper = target.gameObject.AddComponent<NavMeshHelper>();
		NavMeshPath shortest = null;
		// Starting at infinity lets the first complete path always win the first comparison.
		float minLength = float.PositiveInfinity;
		
		foreach(Vector3 destination in helper.sampledPositions){
			NavMeshPath path = new NavMeshPath();
			if(NavMesh.CalculatePath(this.transform.position, destination, -1, path))
            {
                if(path.status != NavMeshPathStatus.PathComplete)
                    continue;
				float length = 0;
				// last starts at the first corner, so the first pass adds zero. For corners
				// (0,0,0), (3,0,0), (3,0,4), the length is 0+3+4 = 7.
				Vector3 last = path.corners[0];
				foreach(Vector3 next in path.corners){
					// The path's true length: the sum of its segments' lengths.
					length += (last-next).magnitude;
					last = next;
				}
				// The comparison is strict, so on equal lengths the earlier sample is kept.
				if(length < minLength){
					minLength = length;
					shortest = path;
				}
			}
		}
		return shortest;
	}

	public void Restart(){
		this.behaviour.SetDefaultState();
	}

    public void Warp(Vector3 destination)
    {
        // A disabled agent, as in obstacle mode, cannot warp, so the transform is moved directly.
        // An enabled agent warps so its own position follows.
        if(this.agent == null || !this.agent.enabled)
            this.transform.position = destination;
        else
            this.agent.Warp(destination);
    }
	
	public void Stop(){
		// The agent is stopped in every case; the target is cleared only when a running machine
		// exists.
		this.agent.Stop();
		if(this.machine != null){
			this.currentTarget = null;
			this.machine.SetParameter("Target", null);
		}
	}
}
