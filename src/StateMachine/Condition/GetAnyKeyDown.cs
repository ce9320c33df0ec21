/*
 * Passes only on the frame in which any key or mouse button is first pressed.
 */
using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable] 
    [Info(category = "Input", url = "", description = "")]
    public class GetAnyKeyDown : StateCondition {
        public GetAnyKeyDown() { }
        public override bool Validate() {
            return Input.anyKeyDown;
        }
    }
}
