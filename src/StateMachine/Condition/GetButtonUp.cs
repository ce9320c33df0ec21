/*
 * Passes only during the frame in which the virtual button named by buttonName, Fire1 by default,
 * is released.
 */
using UnityEngine;

namespace StateMachine.Condition {
    [System.Serializable] 
    [Info(category = "Input", url = "", description = "")]
    public class GetButtonUp : StateCondition {
        [RequiredField(DefaultReference.Required)]
        [DefaultValue("Fire1")]
        public StringParameter buttonName;
        public GetButtonUp() { }
        public override bool Validate() {
            return Input.GetButtonUp(buttonName);
        }
    }
}
