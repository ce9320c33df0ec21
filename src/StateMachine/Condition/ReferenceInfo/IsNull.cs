/*
 * Condition that compares whether a reference parameter is empty against an expected boolean.
 */
using System;
using StateMachine;

namespace StateMachine.Condition.ReferenceInfo
{
    [Serializable, Info(category = "Game.Reference", description = "Is target ReferenceParameter null")]
    public class IsNull : StateCondition
    {
        [RequiredField(DefaultReference.Required, false), Tooltip("Target string parameter to test.")]
        public ReferenceParameter target;
        [Tooltip("Does the result equals this condition.")]
        public BoolParameter isNull;

        #region implemented abstract members of Condition
        public override bool Validate()
        {
            // An empty string counts as null, e.g. a value of "" with isNull=true passes, while
            // any id with isNull=true fails.
            return string.IsNullOrEmpty(target.Value) == isNull.Value;
        }
        #endregion
    }
}
