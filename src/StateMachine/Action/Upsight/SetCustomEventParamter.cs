/*
 * Stores a name/value pair in a static dictionary on state entry, adding the name or overwriting
 * its earlier value.
 */
using UnityEngine;
using System.Collections.Generic;
namespace StateMachine.Action.Upsight
{
	[Info( category="Game.Upsight",
	       description="Send custom event to Upsight.",
	       url = "Link")]
	public class SetCustomEventParamter : StateAction{
		/// <summary>
		/// Static, so every instance in every state machine writes into the same dictionary, and
		/// entries remain after the state is left.
		/// </summary>
		public static Dictionary<string, string> param = new Dictionary<string, string>();
		public string param_name;
		public string param_value;
		
		public override void OnEnter() {
			if(!param.ContainsKey(param_name))
				param.Add(param_name, param_value);
			else
				param[param_name] = param_value;
		}
	}
}
