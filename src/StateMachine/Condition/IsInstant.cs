/*
 * Checks a target's InteractiveObject.instantInteraction flag against an expected value.
 */
using UnityEngine;

namespace StateMachine.Condition
{
	[Info( category="Game.Interaction",
	description="Is target interaction instant",
	       url = "Link")]
	public class IsInstant : StateCondition{
		[ObjectType( typeof( GameObject ) )]
		[Tooltip("Object to interact with")]
		[RequiredField(requiredType = DefaultReference.Required)]
		public ObjectParameter target;
		public BoolParameter Value;
		
		public override void OnEnter() {}

		public override bool Validate () {
			// An unset target returns here, before GetComponent is reached.
			if( this.target.Value == null ) {
				return (bool)this.target.Value;
			}
			GameObject go			= this.target.Value as GameObject;
			InteractiveObject iObj	= go.GetComponent<InteractiveObject>();
			// With no InteractiveObject on the target, the result is just the expected value, so
			// true passes and false fails.
			if( iObj == null ) {
				return this.Value.Value;
			}
			// A target with no InteractiveObject counts as instant; otherwise its
			// instantInteraction flag is compared.
			return this.Value.Value == iObj.instantInteraction;
		}
	}
}
