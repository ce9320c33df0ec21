/*
 * Reads the current state of one animator layer and stores its full path hash in an int parameter,
 * once on entry and again on each update when everyFrame is set; otherwise the action finishes
 * right after the first read.
 */
using System;

namespace StateMachine.Action.UnityAnimator
{
    [Serializable]
    [Info( category = "Animator", description = "", url = "" )]
    public class GetPlayingState : AnimatorAction
    {
        [Tooltip( "Animator layer." )]
        public IntParameter layer;

        [Tooltip( "Store the name hash." )]
        [RequiredField( DefaultReference.Required, false, false )]
        public IntParameter store;

        [Tooltip( "Execute the action every frame." )]
        public bool everyFrame;

        public override void OnEnter()
        {
            base.OnEnter();
            // Returns before reading when disabled, so neither the store nor Finish happens here.
            if( !enabled ) return;

            var state = animator.GetCurrentAnimatorStateInfo( layer.Value );
            store.Value = state.fullPathHash;

            if( !everyFrame )
                Finish();
        }

        public override void OnUpdate()
        {
            var state = animator.GetCurrentAnimatorStateInfo( layer.Value );
            store.Value = state.fullPathHash;
        }
    }
}
