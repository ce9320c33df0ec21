/*
 * Checks whether two object parameters refer to the same instance, and matches that against an
 * expected boolean.
 */
using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable]  
    [Info(category = "Parameter", description = "Compares two UnityEngine.Object values.", url = "")]
    public class CompareObject : StateCondition {
        [Tooltip("Parameter to test.")]
        [RequiredField(DefaultReference.Required, false, false)]
        public ObjectParameter parameter;
        [Tooltip("Value to test with.")]
        public ObjectParameter value;
        [Tooltip("Does the result equals this value.")]
        public BoolParameter equals;
        public CompareObject() { }
        public override bool Validate() {
            // If either side is null, the condition returns false whatever equals holds.
            if(parameter.Value == null || value.Value == null)
                return false;
            // Evaluated left to right: the instance ID match is compared with equals.
            return parameter.Value.GetInstanceID() == value.Value.GetInstanceID() == equals.Value;
        }
    }
}
