/*
 * Tests whether the target string is null or has zero length, and matches that against an expected
 * boolean.
 */
using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable]  
    [Info(category = "Parameter", description = "Checks if the target string is null or empty.", url = "")]
    public class IsStringNullOrEmpty : StateCondition {
        [Tooltip("Target string parameter to test.")]
        [RequiredField(DefaultReference.Required, false, false)]
        public StringParameter target;
        [Tooltip("Does the result equals this condition.")]
        public BoolParameter equals;
        public IsStringNullOrEmpty() { }
        public override bool Validate() {
            // Whitespace does not count as empty: " " gives false from IsNullOrEmpty, so with
            // equals true the condition fails.
            return string.IsNullOrEmpty(target.Value) == equals.Value;
        }
    }
}
