using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable] 
    [Info(category = "Parameter", description = "Compares if a bool parameter equals true or false.", url = "")]
    public class CompareBool : StateCondition {
        [Tooltip("Parameter to test.")]
        [RequiredField(DefaultReference.Required, false, false)]
        public BoolParameter parameter;
        [Tooltip("Does the result equals this condition.")]
        public BoolParameter equals;
        public CompareBool() { }
        public override bool Validate() {
            // Compares the value with equals: equals true passes the value through, false
            // inverts it, e.g. false with equals false gives true.
            return parameter.Value == equals.Value;
        }
    }
}
