/*
 * Base for conditions on a stateful target: resolves the target reference to a live object, its
 * StatefulObject component, or its reference asset info, each looked up again on every access.
 */
using UnityEngine;
using StateMachine.Condition;

namespace StateMachine.Stateful.Condition
{
    public class StatefulCondition : StateCondition
    {
        [RequiredField( DefaultReference.Owner )]
        [GameObjectFilter( ReferenceFilterScope.CurrentLocation, ReferenceLabel.Stateful )]
        public ReferenceParameter target;

        public StatefulObject stateful
        {
            // Null when the object is not present, so callers must check before use.
            get { return this.gameObject != null ? this.gameObject.GetComponent<StatefulObject>() : null; }
        }

        public GameObject gameObject
        {
            get { return Reference.GetObject( this.target.Value ); }
        }

        public ReferenceInfo info
        {
            get { return Reference.GetAsset( this.target.Value ); }
        }
    }
}
