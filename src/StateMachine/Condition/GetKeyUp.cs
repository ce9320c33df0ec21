/*
 * Passes only during the frame in which the configured keyCode is released; keyCode starts as
 * KeyCode.None.
 */
using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable] 
    [Info(category = "Input", url = "", description = "")]
    public class GetKeyUp : StateCondition {
        public KeyCode keyCode = KeyCode.None;
        public GetKeyUp() { }
        public override bool Validate() {
            return Input.GetKeyUp(keyCode);
        }
    }
    
}
