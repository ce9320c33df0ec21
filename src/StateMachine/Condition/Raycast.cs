/*
 * Casts a ray of limited length from origin along direction against colliders on the selected
 * layers, and matches whether anything was hit against an expected boolean.
 */
using UnityEngine;

namespace StateMachine.Condition {
    /// <summary>
    /// True when the ray intersects any collider, otherwise false.
    /// </summary>
    [System.Serializable] 
    [Info(category = "Physics", url = "http://docs.unity3d.com/Documentation/ScriptReference/Physics.Raycast.html", description = "True when the ray intersects any collider, otherwise false.")]
    public class Raycast : StateCondition {
        [Tooltip("The starting point of the ray in world coordinates.")]
        public Vector3Parameter origin;
        [Tooltip("The direction of the ray.")]
        public Vector3Parameter direction;
        [Tooltip("The length of the ray.")]
        public FloatParameter distance;
        [Tooltip("Layer masks can be used selectively filter game objects for example when casting rays.")]
        public LayerMask layerMask;
        [Tooltip("Does the result equals this condition.")]
        public BoolParameter equals;
        public Raycast() { }
        public override bool Validate() {
            // With equals false, the condition passes when no collider lies within distance; e.g.
            // a wall 5 units ahead with distance 3 passes.
            return Physics.Raycast(origin.Value, direction.Value, distance.Value, layerMask) == equals.Value;
        }
    }
}
