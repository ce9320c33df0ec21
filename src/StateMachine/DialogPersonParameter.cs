/*
 * State-machine parameter holding a string for a dialog person. When not constant, it reads and
 * writes the parameter its Reference names, looked up first in the owning state machine and then
 * in the global collection. Otherwise it uses its own serialized value.
 */
using UnityEngine;
using StateMachine;

namespace StateMachine
{
    [System.Serializable]
    public class DialogPersonParameter : NamedParameter
    {
        /// <summary>
        /// Local value that the getter returns whenever the parameter is constant or no linked
        /// parameter is found.
        /// </summary>
        [SerializeField, DialogPersonParameter]
        string value;
        #region implemented abstract members of Parameter
        public string Value
        {
            get
            {
                if (!IsConstant)
                {
				    NamedParameter param = stateMachine.GetPrameter(Reference);
				    if (param == null)
				    {
				        param = GlobalParameterCollection.GetParameter(Reference);
				    }
                    if (param != null)
                    {
                        // Reads the linked parameter's Value property by reflection and converts
                        // it to a string, so any parameter type with a Value property can be
                        // linked.
                        return param.GetType().GetProperty("Value").GetValue(param, null).ToString();
                    }
                }
                return value;
            }
            set
            {
                // The local copy is updated first, even when a linked parameter also receives the
                // value.
                this.value = value;
                if (!IsConstant)
                {
				    NamedParameter param = stateMachine.GetPrameter(Reference);
				    if (param == null)
				    {
				        param = GlobalParameterCollection.GetParameter(Reference);
				    }
                    if (param != null)
                    {
                        // Assigns a string by reflection, so the linked parameter's Value property
                        // must accept a string.
                        param.GetType().GetProperty("Value").SetValue(param, value.ToString(), null);
                    }
                }
            }
        }
        #endregion
    }
}
