/*
 * Tests whether the target string ends with a given suffix, and matches that outcome against an
 * expected boolean.
 */
using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable]  
    [Info(category = "Parameter", description = "Determines whether the end of this string instance matches the specified string.", url = "http://msdn.microsoft.com/en-us/library/2333wewz(v=vs.110).aspx")]
    public class IsStringEndWith : StateCondition {
        [Tooltip("Target string parameter to test.")]
        [RequiredField(DefaultReference.Required, false, false)]
        public StringParameter target;
        [Tooltip("End string sequence to test with.")]
        public StringParameter endsWith;
        [Tooltip("Does the result equals this condition.")]
        public BoolParameter equals;
        public IsStringEndWith() { }
        public override bool Validate() {
            // String.EndsWith(string) compares using the current culture, and an empty suffix
            // always matches; e.g. "abc" ending with "" is true.
            return target.Value.EndsWith(endsWith.Value) == equals.Value;
        }
    }
}
