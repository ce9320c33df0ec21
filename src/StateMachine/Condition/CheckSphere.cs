/*
 * Tests, each time it is validated, whether any collider on the chosen layers overlaps a
 * world-space sphere, and reports whether that outcome matches the expected boolean.
 */
using UnityEngine;

namespace StateMachine.Condition {
    /// <summary>
    /// True if there are any colliders overlapping the sphere defined by position and radius in world coordinates.
    /// </summary>
    [System.Serializable] 
    [Info(category = "Physics", url = "http://docs.unity3d.com/Documentation/ScriptReference/Physics.CheckSphere.html", description = "True if there are any colliders overlapping the sphere defined by position and radius in world coordinates.")]
    public class CheckSphere : StateCondition {
        [Tooltip("Position.")]
        public Vector3Parameter position;
        [Tooltip("Radius of the sphere")]
        public FloatParameter radius;
        [Tooltip("Layer masks can be used selectively filter game objects for example when casting rays.")]
        public LayerMask layerMask;
        [Tooltip("Does the result equals this condition.")]
        public BoolParameter equals;
        public CheckSphere() { }
        public override bool Validate() {
            // The overlap result is compared with equals, so equals false turns this into a
            // "nothing overlaps" check; e.g. a hit with equals false yields false.
            return Physics.CheckSphere(position, radius, layerMask) == equals;
        }
    }
}
