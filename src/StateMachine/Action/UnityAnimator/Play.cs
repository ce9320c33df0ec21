/*
 * Plays the animator state named by an int hash on entry, and again on every update when
 * everyFrame is set; otherwise the action finishes right after the first call.
 */
using System;

namespace StateMachine.Action.UnityAnimator
{
    [Serializable]
    [Info( category = "Animator", description = "", url = "" )]
    public class Play : AnimatorAction
    {
        [Tooltip( "The state hash" )]
        public IntParameter hash;

        [Tooltip( "Execute the action every frame." )]
        public bool everyFrame;

        public override void OnEnter()
        {
            base.OnEnter();
            if( !enabled ) return;

            animator.Play( hash );

            if( !everyFrame )
                Finish();
        }

        public override void OnUpdate()
        {
            animator.Play( hash );
        }
    }
}
