/*
 * State action that stores a boolean in Storage under "PARAM." plus the parameter name. The name
 * comes from the parameter field, or from the inherited parameterName when that field is empty.
 */
using UnityEngine;

using StateMachine.Action.Audio;
using StateMachine.Action;

namespace StateMachine.Stateful.Action.Parameter
{
    [Info(category="Game.Parameter")]
    public class SetBool : ParameterBase, IValidateAsset
    {
        [ParameterFilter]
        public string parameter = null;

        public BoolParameter parameterValue;

        #region IValidateAsset implementation

        /// <summary>
        /// The asset counts as valid only when the parameter field is set.
        /// </summary>
        public bool ValidateAsset()
        {
            if (string.IsNullOrEmpty(parameter))
            {
                return false;
            }
            return true;
        }
        #endregion

        public override void OnEnter()
        {
            if (string.IsNullOrEmpty(this.parameter))
            {
                Debug.LogWarning("Old-style global parameters found", this.stateMachine.behaviour);
                // Falls back to the hidden inherited name and warns about the old-style parameter.
                Storage.SetBool("PARAM." + (string)parameterName, this.parameterValue.Value);
            }
            else
            {
                // Example: parameter "doorOpen" stores under "PARAM.doorOpen".
                Storage.SetBool("PARAM." + this.parameter, this.parameterValue.Value);
            }
        }
    }
}
