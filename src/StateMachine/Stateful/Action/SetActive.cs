/*
 * Turns the target object on or off; the active field is the saved state value under action key
 * "active".
 */
using UnityEngine;

namespace StateMachine.Stateful.Action
{
    [Info( category = "Game.Object" )]
    [StateArguments( "active", "active" )]
    public class SetActive : StatefulAction
    {
        public BoolParameter active;

        public override void Execute( GameObject go )
        {
            go.SetActive( this.active.Value );
        }
    }
}
