/*
 * Checks whether the target is active: a live object is read directly through activeSelf,
 * otherwise the saved SetActive state for the target's instance UID is loaded and its active value
 * compared.
 */
using UnityEngine;

namespace StateMachine.Stateful.Condition
{
    [Info( category="Game.Object" )]
    public class IsActive : StatefulCondition
    {
        [DefaultValue( true )]
        public BoolParameter value;

        public override bool Validate()
        {
            if( gameObject != null )
            {
                return gameObject.activeSelf == value;
            }
            else if( info != null )
            {
                var action = Action.StatefulAction.Load<Action.SetActive>( info.InstanceUID );
                if( action == null )
                {
                    Debug.LogWarning( "Nor gameobject found or action didnt set for object " + info.InstanceUID );
                    // With no saved state the result equals the expected value, so expecting
                    // active passes and expecting inactive fails.
                    return value.Value;
                }
                else
                {
                    return action.active.Value == value;
                }
            }
            else
            {
                Debug.LogWarning( "Nor object seted for IsActive condition, never pass" );
                return false;
            }
        }
    }
}
