/*
 * Tests whether the target string begins with a given prefix, and matches that outcome against an
 * expected boolean.
 */
using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable]  
    [Info(category = "Parameter", description = "Is the first parameter equal to the second.", url = "")]
    public class IsStringStartWith : StateCondition {
        [Tooltip("Target string parameter to test.")]
        [RequiredField(DefaultReference.Required, false, false)]
        public StringParameter target;
        [Tooltip("Start string sequence to test with.")]
        public StringParameter startWith;
        [Tooltip("Does the result equals this condition.")]
        public BoolParameter equals;
        public IsStringStartWith() { }
        public override bool Validate() {
            // StartsWith(string) compares using the current culture, and an empty prefix always
            // matches.
            return target.Value.StartsWith(startWith.Value) == equals.Value;
        }
    }
}
