using System;
using System.Collections.Generic;
using UnityEngine;
using StateMachine.Action;
using StateMachine.Condition;

namespace StateMachine
{
	/// <summary>
	/// A node of the graph. id is saved by the hosts that resume, so it must stay stable.
	/// </summary>
	public class State : ScriptableObject
	{
		public string id;
		public bool isDefaultState;
		public bool executeActionsOnEnter = true;
		public List<StateAction> actions = new List<StateAction>();
		public List<Transition> transitions = new List<Transition>();
	}

	/// <summary>
	/// An edge to the state whose id is in to; it passes when its enabled conditions all pass.
	/// </summary>
	[Serializable]
	public class Transition
	{
		public string to;
		[NonSerialized]
		public State toState;
		public List<StateCondition> conditions = new List<StateCondition>();
	}
}
