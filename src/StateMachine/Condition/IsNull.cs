/*
 * Tests whether an object parameter currently holds nothing, and matches that against an expected
 * boolean.
 */
using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable]  
    [Info(category = "Parameter", description = "Is the parameter null?", url = "")]
    public class IsNull : StateCondition {
        [Tooltip("Parameter to test.")]
        [RequiredField(DefaultReference.Required, false, false)]
        public ObjectParameter target;
        [Tooltip("Does the result equals this condition.")]
        public BoolParameter equals;
        public IsNull() { }
        public override bool Validate() {
            // Setting equals to false inverts the test, so the condition passes when an object is
            // assigned.
            return (target.Value == null) == equals.Value;
        }
    }
}
