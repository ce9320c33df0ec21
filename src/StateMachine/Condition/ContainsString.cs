/*
 * Tests whether the second string occurs inside the first, and matches that outcome against an
 * expected boolean.
 */
using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable] 
    [Info(category = "Parameter", description = "Returns a value indicating whether a specified substring occurs within this string.", url = "")]
    public class ContainsString : StateCondition {
        [Tooltip("First parameter.")]
        [RequiredField(DefaultReference.Required, false, false)]
        public StringParameter first;
        [Tooltip("Second parameter.")]
        public StringParameter second;
        [Tooltip("Does the result equals this condition.")]
        public BoolParameter equals;
        public ContainsString() { }
        public override bool Validate() {
            // The search is ordinal and case-sensitive, and an empty second string always counts
            // as contained.
            return first.Value.Contains(second.Value) == equals.Value;
        }
    }
}
