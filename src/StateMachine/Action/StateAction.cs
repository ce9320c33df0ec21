using UnityEngine;

namespace StateMachine.Action
{
	/// <summary>
	/// An action of a state: OnEnter when the state is entered, then OnUpdate each frame until
	/// Finish, OnExit when the state is left. One that turns enabled off is skipped from then on.
	/// </summary>
	public abstract class StateAction : ScriptableObject
	{
		public bool enabled = true;
		public StateMachine stateMachine;
		internal bool finished;

		public virtual void OnEnter()
		{
		}

		public virtual void OnUpdate()
		{
		}

		public virtual void OnExit()
		{
		}

		public virtual void Finish()
		{
			finished = true;
		}
	}
}
