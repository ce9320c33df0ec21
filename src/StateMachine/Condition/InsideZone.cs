/*
 * Passes when the player's presence in a zone matches the expected flag. The zone's AnchorObject
 * is fetched once and prepared as a trigger: a unit BoxCollider is added if it has no collider,
 * its collider is made a trigger, and the object moves to the Ignore Raycast layer.
 */
using UnityEngine;

namespace StateMachine.Condition
{
	[Info( category="Game.Interaction",
	description="Interacton with object based on items in inventory",
	       url = "Link")]
	public class InsideZone : StateCondition{
		[GameObjectFilter(ReferenceFilterScope.CurrentScene, ReferenceLabel.Anchor)]
		[RequiredField(requiredType = DefaultReference.Owner, editableDefault = true, editableValue = true)]
		[Tooltip("Zone where character is")]
		public ReferenceParameter zone;
		
		[Tooltip("Is player inside zone")]
		public BoolParameter insideZone;

		AnchorObject _anchor;
		public AnchorObject anchor
		{
			get {
				if(this._anchor != null) {
					return this._anchor;
				}
				this._anchor = Reference.GetObject<AnchorObject>( this.zone.Value );
				if( this._anchor == null ) {
					return null;
				}
				Collider coll	= this._anchor.GetComponent<Collider>();
				if( coll == null ) {
					coll	= this._anchor.gameObject.AddComponent<BoxCollider>();
					(coll as BoxCollider).size	= Vector3.one;
				}
				coll.isTrigger	= true;
				this._anchor.gameObject.layer	= LayerMask.NameToLayer("Ignore Raycast"); // сделал так потому как по другому нтакй слой нельзя инициализировать.
				return this._anchor;
			}
		}
		
		public override bool Validate(){
			if( this.anchor == null ) {
				// A zone that cannot be found counts as the player being outside, so only an
				// expected false passes.
				return !this.insideZone.Value;
			}
			return this.insideZone.Value == this.anchor.isPlayerInside;
		}
	}
}
