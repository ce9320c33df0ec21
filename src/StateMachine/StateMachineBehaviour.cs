using System;
using UnityEngine;

namespace StateMachine
{
	/// <summary>
	/// Runs its own copy of stateMachine from Update. On the first frame that PauseAll does not hold:
	/// the copy, SetupMachine, SetupDefaultState and the entry of that state. Then each frame: the
	/// unfinished actions' OnUpdate and the first transition whose enabled conditions all pass.
	/// </summary>
	public class StateMachineBehaviour : MonoBehaviour
	{
		public StateMachine stateMachine;

		static bool paused;
		string uid;
		bool setup;

		public StateMachine executingStateMachine { get; private set; }
		public State currentState { get; set; }

		/// <summary>
		/// The uid given by SetUid, else the one of the object's Reference.
		/// </summary>
		public virtual string InstanceUID
		{
			get {
				var holder = uid == null ? GetComponent<ReferenceHolder>() : null;
				return holder != null ? holder.InstanceUID : uid;
			}
			set { uid = value; }
		}

		public void SetUid(string uid)
		{
			this.uid = uid;
		}

		/// <summary>
		/// While paused no machine starts, enters or runs a frame.
		/// </summary>
		public static void PauseAll(bool pause)
		{
			paused = pause;
		}

		public void Update()
		{
			if (paused || stateMachine == null) {
				return;
			}
			if (executingStateMachine == null) {
				executingStateMachine = stateMachine.Copy();
				SetupMachine();
				if (setup) {
					SetupDefaultState();
					Enter();
				}
				return;
			}
			if (!setup) {
				return;
			}
			foreach (var action in currentState.actions) {
				if (action.enabled && !action.finished) {
					action.OnUpdate();
				}
			}
			var transition = currentState.transitions.Find(t => t.conditions.TrueForAll(c => !c.enabled || c.Validate()));
			if (transition != null) {
				Exit();
				currentState = transition.toState;
				Enter();
			}
		}

		public void OnDestroy()
		{
			if (setup) {
				Exit();
			}
		}

		/// <summary>
		/// Leaves the current state and enters the default one again.
		/// </summary>
		public void SetDefaultState()
		{
			if (setup) {
				Exit();
				SetupDefaultState();
				Enter();
			}
		}

		/// <summary>
		/// Binds the copy to this host: its behaviour, the machine of every node and parameter, the
		/// parameter fields a graph leaves out (a constant with their DefaultValue) and the empty
		/// Owner fields (this host's uid, or its GameObject for an ObjectParameter).
		/// </summary>
		public virtual void SetupMachine()
		{
			setup = true;
			executingStateMachine.behaviour = this;
			foreach (var parameter in executingStateMachine.parameters) {
				parameter.stateMachine = executingStateMachine;
			}
			foreach (var state in executingStateMachine.states) {
				foreach (var action in state.actions) {
					action.stateMachine = executingStateMachine;
					Bind(action);
				}
				foreach (var transition in state.transitions) {
					foreach (var condition in transition.conditions) {
						condition.stateMachine = executingStateMachine;
						Bind(condition);
					}
				}
			}
		}

		void Bind(ScriptableObject node)
		{
			foreach (var field in StateMachine.ParameterFields(node.GetType())) {
				var parameter = field.GetValue(node) as NamedParameter;
				if (parameter == null) {
					parameter = (NamedParameter)ScriptableObject.CreateInstance(field.FieldType);
					var defaultValue = (DefaultValueAttribute)Attribute.GetCustomAttribute(field, typeof(DefaultValueAttribute));
					if (defaultValue != null) {
						parameter.RawValue = defaultValue.value;
					}
					field.SetValue(node, parameter);
				}
				parameter.stateMachine = executingStateMachine;
				var required = (RequiredFieldAttribute)Attribute.GetCustomAttribute(field, typeof(RequiredFieldAttribute));
				if (required != null && required.requiredType == DefaultReference.Owner && parameter.IsConstant && string.Empty.Equals(parameter.RawValue ?? string.Empty)) {
					parameter.RawValue = parameter is ObjectParameter ? (object)gameObject : InstanceUID;
				}
			}
		}

		public virtual void SetupDefaultState()
		{
			currentState = executingStateMachine.states.Find(s => s.isDefaultState);
		}

		public virtual void BeforeEnter()
		{
		}

		public virtual void AfterEnter()
		{
		}

		/// <summary>
		/// A state resumed with executeActionsOnEnter off gets the graph's value back once entered,
		/// so a later entry runs its actions again.
		/// </summary>
		void Enter()
		{
			BeforeEnter();
			if (currentState.executeActionsOnEnter) {
				foreach (var action in currentState.actions) {
					if (action.enabled) {
						action.finished = false;
						action.OnEnter();
					}
				}
			}
			AfterEnter();
			currentState.executeActionsOnEnter = stateMachine.states.Find(s => s.id == currentState.id).executeActionsOnEnter;
			foreach (var transition in currentState.transitions) {
				foreach (var condition in transition.conditions) {
					if (condition.enabled) {
						condition.OnEnter();
					}
				}
			}
		}

		void Exit()
		{
			foreach (var transition in currentState.transitions) {
				foreach (var condition in transition.conditions) {
					condition.OnExit();
				}
			}
			foreach (var action in currentState.actions) {
				action.OnExit();
			}
		}
	}
}
