/*
 * Passes only during the frame in which the mouse button whose index the integer parameter holds
 * is released, read from Unity's Input on each validation.
 */
using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable] 
    [Info(category = "Input", url = "", description = "")]
    public class GetMouseButtonUp : StateCondition {
        [Tooltip("Button values are 0 for left button, 1 for right button, 2 for the middle button.")]
        public IntParameter button;
        public GetMouseButtonUp() { }
        public override bool Validate() {
            return Input.GetMouseButtonUp(button);
        }
    }
}
