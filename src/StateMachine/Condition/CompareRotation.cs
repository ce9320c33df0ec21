/*
 * Treats two Vector3 parameters as Euler angles, measures the angle between the resulting
 * rotations, and compares that angle against a threshold using the selected comparer.
 */
using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable] 
    [Info(category = "Parameter", description = "Compares two Vector3 values.", url = "")]
    public class CompareRotation : StateCondition {
        [Tooltip("Parameter to test.")]
        [RequiredField(DefaultReference.Required, false, false)]
        public Vector3Parameter first;
        [Tooltip("Parameter to test.")]
        [RequiredField(DefaultReference.Required, false, false)]
        public Vector3Parameter second;
        [Tooltip("Comparer")]
        public FloatComparer comparer;
        [Tooltip("Value to test with")]
        public FloatParameter angle;
        public CompareRotation() { }
        public override bool Validate() {
            // Quaternion.Angle gives the shortest angle in degrees between the two rotations, so
            // e.g. (0,0,0) and (0,350,0) give 10, not 350.
            float angleBetween = Quaternion.Angle(Quaternion.Euler(first.Value), Quaternion.Euler(second.Value));
            switch (comparer) {
                case FloatComparer.Less: return angleBetween < angle.Value;
                case FloatComparer.LessOrEqual: return angleBetween <= angle.Value;
                case FloatComparer.Greater: return angleBetween > angle.Value;
                case FloatComparer.GreaterOrEqual: return angleBetween >= angle.Value;
                // This is an exact float comparison, so an angle computed as 44.9999 does not
                // equal 45.
                case FloatComparer.Equal: return angleBetween == angle.Value;
                case FloatComparer.NotEqual: return angleBetween != angle.Value;
            }
            // Reached only for comparer values outside the six listed cases.
            return false;
        }
    }
}
