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
			bool res = true;
			if( this.target.Value == null ) {
				return (bool)this.target.Value == res;
			}
			GameObject go			= this.target.Value as GameObject;
			InteractiveObject iObj	= go.GetComponent<InteractiveObject>();
			if( iObj == null ) {
				return (bool)this.target.Value == res;
			}
			// The result depends only on the target's instantInteraction flag when an
			// InteractiveObject is present.
			return this.Value.Value == iObj.instantInteraction;
		}
	}
}
