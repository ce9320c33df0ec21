/*
 * Defines the hidden scene component that stores a named state-machine parameter, and
 * ReferenceParameter, which holds a reference id string. A non-constant ReferenceParameter reads
 * and writes the parameter its Reference names, searched first in its state machine and then in
 * the global collection; otherwise it uses its own value. Its Info and Object properties resolve
 * the current id through the Reference lookups. A string conversion lets it be used wherever an id
 * string is expected.
 */
using UnityEngine;
using UnityEngine.Serialization;

using StateMachine;
/// <summary>
/// Base for the typed parameter components, which add a value field. It holds the parameter name, a
/// reference id and the owning state machine.
/// </summary>
public class ParameterComponent : MonoBehaviour {
	public string parameterName;
	public string referenceUid;
	public StateMachine.StateMachine stateMachine;
    public void OnValidate()
    {
        // The component is hidden in the inspector both when values are validated and when it is
        // reset or added.
        hideFlags = HideFlags.HideInInspector;
    }

    public void Reset()
    {
        hideFlags = HideFlags.HideInInspector;
    }
}
namespace StateMachine
{
    [System.Serializable]
    public class ReferenceParameter : NamedParameter
    {
        /// <summary>
        /// Fallback id used when the parameter is constant or no linked parameter exists.
        /// </summary>
        [SerializeField, ReferenceParameter]
        string value;
		/// <summary>
		/// Keeps data that was serialized under the field name referenceType.
		/// </summary>
		[FormerlySerializedAs("referenceType")]
		public ReferenceLabel referenceLabel;
		
		/// <summary>
		/// When empty, OnEnable fills this with the name derived from referenceLabel.
		/// </summary>
		public string filterName;
		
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
                        // The linked parameter's Value is read by reflection and converted to a
                        // string.
                        return param.GetType().GetProperty("Value").GetValue(param, null).ToString();
                    }
                }
                return value;
            }
            set
            {
                // Stores locally first, then also pushes the string to any linked parameter found.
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
                        param.GetType().GetProperty("Value").SetValue(param, value.ToString(), null);
                    }
                }
            }
        }
        #endregion

        public ReferenceInfo Info
        {
            // Resolves the current Value, including a linked one, to its reference asset info.
            get { return global::Reference.GetAsset(this.Value); }
        }

        /// <summary>
        /// Resolves the current Value to its scene object.
        /// </summary>
        public GameObject Object
        {
            get { return global::Reference.GetObject(this.Value); }
        }

		public override bool Equals (NamedParameter other)
		{
			var otherReference = other as ReferenceParameter;
			if (otherReference == null)
			{
				return false;
			}
			// Two reference parameters are equal only if their labels match and the base
			// comparison also holds; any other parameter type is unequal.
			return referenceLabel == otherReference.referenceLabel && base.Equals(other);
		}

		protected override void OnEnable()
		{
			base.OnEnable ();
			if (string.IsNullOrEmpty(filterName))
			{
				filterName = ReferenceFilterUtility.GetLabelName(referenceLabel);
			}
		}

        /// <summary>
        /// The conversion reads Value, so it follows the linked parameter when not constant.
        /// </summary>
        public static implicit operator string(ReferenceParameter value) {
            return value.Value;
        }
    }
}
