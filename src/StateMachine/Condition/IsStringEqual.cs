/*
 * Tests whether two string parameters hold equal text, and matches that against an expected
 * boolean.
 */
using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable]  
    [Info(category = "Parameter", description = "Is the first parameter equal to the second.", url = "")]
    public class IsStringEqual : StateCondition {
        [Tooltip("First parameter.")]
        [RequiredField(DefaultReference.Required, false, false)]
        public StringParameter first;
        [Tooltip("Second parameter.")]
        public StringParameter second;
        [Tooltip("Does the result equals this condition.")]
        public BoolParameter equals;
        public IsStringEqual() { }
        public override bool Validate() {
            // The C# string == compares contents ordinally and case-sensitively; two nulls count
            // as equal, while null and empty do not.
            return (first.Value == second.Value) == equals.Value;
        }
    }
}
