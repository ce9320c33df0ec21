/*
 * Passes only during the frame in which the configured keyCode is pressed down; keyCode starts as
 * KeyCode.None.
 */
using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable] 
    [Info(category = "Input", url = "", description = "")]
    public class GetKeyDown : StateCondition {
        public KeyCode keyCode = KeyCode.None;
        public GetKeyDown() { }
        public override bool Validate() {
            return Input.GetKeyDown(keyCode);
        }
    }
}
