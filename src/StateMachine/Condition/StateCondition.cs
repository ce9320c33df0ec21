using UnityEngine;

namespace StateMachine.Condition
{
	/// <summary>
	/// A condition of a transition: OnEnter when its state is entered, Validate each frame after,
	/// OnExit when the state is left.
	/// </summary>
	public class StateCondition : ScriptableObject
	{
		public bool enabled = true;
		public StateMachine stateMachine;

		public virtual void OnEnter()
		{
		}

		public virtual void OnExit()
		{
		}

		public virtual bool Validate()
		{
			return false;
		}
	}
}
