/*
 * Compares the distance between two referenced objects against a threshold with the chosen
 * comparer, optionally ignoring height. A positive fallbackTime makes the condition pass once that
 * many seconds have passed since OnEnter, even if the distance never matches.
 */
#pragma warning disable 0649

using UnityEngine;
using StateMachine.Condition;

namespace StateMachine.Stateful.Condition
{
    [Info( category = "Game.Object" )]
    class CheckDistance : StateCondition
    {
        [RequiredField( DefaultReference.Owner )]
        [GameObjectFilter( ReferenceFilterScope.CurrentScene, ReferenceLabel.Reference )]
        public ReferenceParameter from;

        [RequiredField]
        [GameObjectFilter( ReferenceFilterScope.CurrentScene, ReferenceLabel.Reference )]
        public ReferenceParameter to;

        public FloatComparer comparer;
        [DefaultValue( 1 )]
        public FloatParameter value;

        [Tooltip( "If unchecked, will not take Y parameter into account when calculating distance" )]
        [DefaultValue( true )]
        public BoolParameter takeHeightIntoAccount;

        [Tooltip( "After this time it will always be true to exclude stalling." )]
        public FloatParameter fallbackTime;
        private float exitTime;

        public override void OnEnter()
        {
            // The deadline is fixed on entry. A fallbackTime of 0 sets none.
            this.exitTime = Time.time + fallbackTime.Value;
        }

        public override bool Validate()
        {
            // Checked before the objects, so the fallback passes even when either object is
            // missing.
            if( fallbackTime.Value > 0 && Time.time > this.exitTime )
            {
                return true;
            }
            var fromGO = from.Object;
            var toGO = to.Object;
            if( fromGO != null && toGO != null )
            {
                Vector3 dist = fromGO.transform.position - toGO.transform.position;
                if( !takeHeightIntoAccount.Value )
                {
                    // Zeroing y measures on the horizontal plane only, so an offset of (3,10,4)
                    // gives 5 instead of about 11.2.
                    dist.y = 0f;
                }
                return FloatComparerHelper.Compare( this.comparer, dist.magnitude, this.value.Value );
            }
            else
            {
                // A missing object fails until any fallback time has passed.
                return false;
            }
        }

    }
}
