/*
 * Casts a line segment between two world positions against colliders on the selected layers, and
 * compares whether anything was hit with an expected boolean.
 */
using UnityEngine;

namespace StateMachine.Condition {
    /// <summary>
    /// Returns true if there is any collider intersecting the line between start and end.
    /// </summary>
    [System.Serializable] 
    [Info(category = "Physics", url = "http://docs.unity3d.com/Documentation/ScriptReference/Physics.Linecast.html", description = "Returns true if there is any collider intersecting the line between start and end.")]
    public class Linecast : StateCondition {
        [Tooltip("Start position.")]
        public Vector3Parameter start;
        [Tooltip("End position.")]
        public Vector3Parameter end;
        [Tooltip("Layer masks can be used selectively filter game objects for example when casting rays.")]
        public LayerMask layerMask;
        [Tooltip("Does the result equals this condition.")]
        public BoolParameter equals;
        public Linecast() { }
        public override bool Validate() {
            // Only colliders between start and end count; with equals false, the condition passes
            // when the segment is unobstructed.
            return Physics.Linecast(start, end, layerMask) == equals;
        }
    }
}
