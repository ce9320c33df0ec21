/*
 * Passes once per matching animation event fired on a target object. On entry it finds every
 * Animator under the target whose controller has a clip event calling StateMachineEvent. It makes
 * sure each such Animator has an AnimationEventHandler and registers itself there, and the handler
 * reports event names back through HandleAnimationEvent. Validate consumes a recorded event, so
 * one event satisfies one check.
 */
using UnityEngine;

namespace StateMachine.Condition
{
    [Info( category = "Game.Animation",
    description = "Wait for animation event on target",
    url = "Link")]
    public class AnimationEvent : StateCondition {

        public enum TargetType {
            UnityObject,
            BrateVanObject
        }

        #region Public fields

        [HideInInspector]
        public ObjectParameter unityObject;
        [HideInInspector]
        [GameObjectFilter(ReferenceFilterScope.CurrentScene, ReferenceLabel.Reference)]
        public ReferenceParameter wwObject;

        [CompoundAttribute(TargetType.UnityObject, "unityObject")]
        [CompoundAttribute(TargetType.BrateVanObject, "wwObject")]
        public TargetType targetType = TargetType.UnityObject;

        public StringParameter eventName;

        #endregion

        #region Private fields

        /// <summary>
        /// Set once at least one suitable Animator is registered; while it is true, SetupAnimator
        /// skips rescanning.
        /// </summary>
        private bool hasValidAnimator = false;
        /// <summary>
        /// Latched by HandleAnimationEvent and cleared by Validate when it passes.
        /// </summary>
        private bool eventFired = false;

        #endregion

        #region Protected functions
        /// <summary>
        /// Forces a fresh scan on every entry, since the target may have changed, and drops an
        /// event heard before this entry.
        /// </summary>
        public override void OnEnter() {
            base.OnEnter();
            this.hasValidAnimator = false;
            this.eventFired = false;
            this.SetupAnimator();
        }

        /// <summary>
        /// Validate calls this on every check, so while no suitable animator exists the target is
        /// rescanned and the warning is logged again each time.
        /// </summary>
        void SetupAnimator() {
            if ( this.hasValidAnimator ) {
                return;
            }

            GameObject targetGo = null;
            if ( this.targetType == TargetType.UnityObject ) {
                targetGo = this.unityObject.Value as GameObject;
            } else {
                targetGo = this.wwObject.Object;
            }

            if ( targetGo == null ) {
                Debug.LogWarning("No target found for AnimationEvent condition. Condition will never pass.");
                this.hasValidAnimator = false;
                return;
            }

            Animator[] animators = targetGo.GetComponentsInChildren<Animator>();

            foreach ( Animator animator in animators ) {
                // An animator with no controller plays no clips, so it is skipped.
                if ( animator.runtimeAnimatorController == null ) continue;
                // Check for animation events
                bool hasEvent = false;
                foreach ( AnimationClip clip in animator.runtimeAnimatorController.animationClips ) {
                    foreach ( UnityEngine.AnimationEvent animEvent in clip.events ) {
                        // Unity calls a clip event's function by name on the animator's object, so
                        // only events naming StateMachineEvent reach the handler.
                        if ( animEvent.functionName == "StateMachineEvent" ) {
                            hasEvent = true;
                        }
                    }
                }
                if ( !hasEvent ) continue;

                this.hasValidAnimator = true;

                // Reuses an existing handler so one object keeps one handler; AddCondition ignores
                // repeats, so re-entering the state does not double the callbacks.
                AnimationEventHandler animationHandler = animator.GetComponent<AnimationEventHandler>();
                if ( animationHandler == null ) {
                    animationHandler = animator.gameObject.AddComponent<AnimationEventHandler>();
                }
                animationHandler.AddCondition( this );
            }

            if ( !this.hasValidAnimator ) {
                Debug.LogWarning( "No target found for AnimationEvent condition. Condition will never pass." );
            }
        }

        public void HandleAnimationEvent( string name ) {
            // Events with other names are ignored, and the flag stays set until Validate reads it.
            if ( this.eventName.Value == name ) {
                this.eventFired = true;
            }
        }

        public override bool Validate() {
            this.SetupAnimator();
            if( !this.hasValidAnimator ) {
                return false;
            }
            // Clearing the flag before returning true means two checks after a single event give
            // true, then false.
            if ( this.eventFired ) {
                this.eventFired = false;
                return true;
            }
            return false;
        }
        #endregion
    }
}
