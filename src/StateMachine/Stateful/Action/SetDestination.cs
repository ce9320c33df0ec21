/*
 * Stateful action that sends a character with a CharacterNavigator toward an anchor object and
 * records where it went. On a live run it sets the navigator target, then writes the target
 * position and anchor rotation as a colon-separated string into position, the field StateArguments
 * names as the saved value. When the instance is persistent, as after Save or when rebuilt by
 * Load, it skips the anchor and instead parses that string and warps the character straight to the
 * stored pose.
 */
using System;
using UnityEngine;

namespace StateMachine.Stateful.Action
{
    [Info( category = "Game.Object" )]
    [StateArguments( "destination", "position" )]
    public class SetDestination : StatefulAction
    {
        [RequiredField]
        [GameObjectFilter( ReferenceFilterScope.CurrentScene, ReferenceLabel.Anchor )]
        public ReferenceParameter destination;

        [DefaultValue( true )]
        public BoolParameter forceRotate;
        [HideInInspector]
        public StringParameter position;

        public override void Execute( GameObject go )
        {
            var navigator = go.GetComponent<CharacterNavigator>();
            if( navigator == null )
            {
                Debug.LogWarning( "SetDestination action require CharacterNavigator component attached to target" );
                return;
            }

            if( persistent )
            {
                var pos = Vector3.zero;
                var rot = Vector3.zero;
                // Expects "x:y:z" or "x:y:z:rx:ry:rz"; with three parts rot stays zero, so the
                // rotation set below is the identity.
                var arr = position.Value.Split( ":".ToCharArray() );
                pos.x = Convert.ToSingle( arr[0] );
                pos.y = Convert.ToSingle( arr[1] );
                pos.z = Convert.ToSingle( arr[2] );
                if( arr.Length == 6 )
                {
                    rot.x = Convert.ToSingle( arr[3] );
                    rot.y = Convert.ToSingle( arr[4] );
                    rot.z = Convert.ToSingle( arr[5] );
                }
                navigator.Warp( pos );
                navigator.transform.rotation = Quaternion.Euler( rot );
                return;
            }

            var destGO = destination.Object;
            if( destGO == null )
            {
                Debug.LogWarning( "Can't find destination GameObject for SetDestination action" );
                return;
            }
            // A missing forceRotate parameter counts as false.
            bool rotateToAnchor = forceRotate != null && forceRotate.Value;
            var target = navigator.SetTarget( destGO, destGO.transform.position, rotateToAnchor, true );
            var rotation = destGO.transform.rotation.eulerAngles;
            // Creates the field when it is unset so the value can be written and saved.
            if( position == null )
            {
                position = ScriptableObject.CreateInstance<StringParameter>();
            }
            // Target (1,0,2) with anchor rotation (0,90,0) gives "1:0:2:0:90:0", the six-part form
            // the persistent branch reads back.
            position.Value = target.x + ":" + target.y + ":" + target.z + ":" + rotation.x + ":" + rotation.y + ":" + rotation.z;

            if( navigator.GetComponent<NavMeshHelper>() != null )
            {
                navigator.GetComponent<NavMeshHelper>().ResetCache();
            }
        }
    }
}
