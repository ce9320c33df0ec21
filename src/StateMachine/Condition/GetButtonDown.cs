/*
 * Passes only during the frame in which the virtual button named by buttonName, Fire1 by default,
 * is pressed down.
 */
using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable] 
    [Info(category = "Input", url = "", description = "")]
    public class GetButtonDown : StateCondition {
        [DefaultValue("Fire1")]
        [RequiredField(DefaultReference.Required)]
        public StringParameter buttonName;
        public GetButtonDown() { }
        public override bool Validate() {
            return Input.GetButtonDown(buttonName);
        }
    }
}
