using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable]
    [Info(category = "Parameter", description="Deprecated, do not use. Please use CompareBool instead.", url = "")]
    public class GetBool : StateCondition {
        [Tooltip("Parameter to test.")]
        [RequiredField(DefaultReference.Required, false, false)]
        public BoolParameter parameter;
        [Tooltip("Does the result equals this condition.")]
        public BoolParameter equals;
        public GetBool() { }
        public override bool Validate() {
            // Compares the value with equals: equals true passes the value through, false
            // inverts it, e.g. false with equals false gives true.
            return parameter.Value == equals.Value;
        }
    }
}
