/*
 * On state entry, builds a world axis-aligned box that encloses the second game object's child
 * renderers and colliders, padded by threshold. Each Validate then checks whether the first
 * object's pivot lies inside it, with near choosing whether inside or outside passes. A null
 * object disables the condition with a warning instead.
 */
using UnityEngine;

namespace StateMachine.Condition {
    // About OBB vs AABB in Unity: http://docs.unity3d.com/ScriptReference/Collider-bounds.html
    // Use AABB - Axis Aligned Bounding Box and DO NOT adjust for OBB - Oriented Bounding Box.
    /// <summary>
    /// Checks the distance between two game objects.
    /// </summary>
    [System.Serializable] 
    [Info(category = "GameObject", url = "", description = "Checks the distance between two game objects.")]
    public class Near : StateCondition {
        [Tooltip("First game object to test.")]
        [RequiredField(DefaultReference.Owner, false)]
        [ObjectType(typeof(GameObject))]
        public ObjectParameter first;
        [ObjectType(typeof(GameObject))]
        [Tooltip("Second game object to test.")]
        [RequiredField(DefaultReference.None, false)]
        public ObjectParameter second;
        [Tooltip("Value to test with.")]
        public FloatParameter threshold;
        [DefaultValue(true)]
        public BoolParameter near;
        /// <summary>
        /// Holds the expanded bounds, which are recomputed only in OnEnter, so movement of the
        /// second object during the state is not reflected.
        /// </summary>
        private Bounds box;
        public Near() { }
        public override void OnEnter() {
            if(first.Value == null) {
                enabled = false;
                Debug.LogWarning("GameObject paramter " + first.Name + " in condition " + this.GetType().ToString() + " is null. Condition disabled!", stateMachine.behaviour);
                return;
            }
            if(second.Value == null) {
                enabled = false;
                Debug.LogWarning("GameObject paramter " + second.Name + " in condition " + this.GetType().ToString() + " is null. Condition disabled!", stateMachine.behaviour);
                return;
            }
            Transform target = (second.Value as GameObject).transform;
            // Starting from a zero-size box at the pivot keeps the pivot inside even if no
            // renderer or collider is found.
            box = new Bounds(target.position, Vector3.zero);
            foreach(Renderer r in target.GetComponentsInChildren<Renderer>()) {
                box.Encapsulate(r.bounds);
            }
            foreach(Collider c in target.GetComponentsInChildren<Collider>()) {
                box.Encapsulate(c.bounds);
            }
            // Moves each face outward by threshold; e.g. a 2-unit cube with threshold 1 becomes 4
            // units wide, and a negative threshold shrinks the box.
            box.min -= Vector3.one * threshold;
            box.max += Vector3.one * threshold;
        }
        public override bool Validate() {
            if(near)
                return box.Contains((first.Value as GameObject).transform.position);
            return !box.Contains((first.Value as GameObject).transform.position);
        }
    }
}
