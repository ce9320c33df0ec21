using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StateMachine
{
	/// <summary>
	/// A graph: states, parameters and, in a running copy, the behaviour that runs it.
	/// </summary>
	public class StateMachine : ScriptableObject
	{
		public List<NamedParameter> parameters = new List<NamedParameter>();
		public List<State> states = new List<State>();
		public StateMachineBehaviour behaviour;

		public NamedParameter GetPrameter(string name)
		{
			return parameters.Find(p => p.Name == name);
		}

		public bool GetBool(string name)
		{
			var parameter = GetPrameter(name) as BoolParameter;
			return parameter != null && parameter.Value;
		}

		public void SetBool(string name, bool value)
		{
			SetParameter(name, value);
		}

		public void SetVector3(string name, Vector3 value)
		{
			SetParameter(name, value);
		}

		public void SetParameter(string name, object value)
		{
			var parameter = GetPrameter(name);
			if (parameter == null) {
				Debug.LogWarning("No parameter " + name + " in " + this.name, behaviour);
				return;
			}
			parameter.RawValue = value;
		}

		/// <summary>
		/// A private copy for one host: the parameters, states, actions, transitions, conditions and
		/// the parameters in their fields are copied, and each transition is linked to the copied
		/// state whose id it names.
		/// </summary>
		internal StateMachine Copy()
		{
			var copy = Instantiate(this);
			copy.parameters = parameters.ConvertAll(p => Instantiate(p));
			copy.states = states.ConvertAll(s => {
				var state = Instantiate(s);
				state.actions = s.actions.ConvertAll(a => CopyNode(a));
				state.transitions = s.transitions.ConvertAll(t => new Transition { to = t.to, conditions = t.conditions.ConvertAll(c => CopyNode(c)) });
				return state;
			});
			foreach (var state in copy.states) {
				foreach (var transition in state.transitions) {
					transition.toState = copy.states.Find(s => s.id == transition.to);
				}
			}
			return copy;
		}

		static T CopyNode<T>(T node) where T : ScriptableObject
		{
			var copy = Instantiate(node);
			foreach (var field in ParameterFields(copy.GetType())) {
				var parameter = field.GetValue(copy) as NamedParameter;
				if (parameter != null) {
					field.SetValue(copy, Instantiate(parameter));
				}
			}
			return copy;
		}

		/// <summary>
		/// The serialized NamedParameter fields of an action or condition type, base types included.
		/// </summary>
		internal static IEnumerable<FieldInfo> ParameterFields(Type type)
		{
			for (; type != typeof(ScriptableObject); type = type.BaseType) {
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (typeof(NamedParameter).IsAssignableFrom(field.FieldType) && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))) {
						yield return field;
					}
				}
			}
		}
	}
}
