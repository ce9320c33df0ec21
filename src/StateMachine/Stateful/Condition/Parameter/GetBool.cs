/*
 * Passes when a stored bool equals parameterValue. It reads Storage key "PARAM." plus a name: the
 * GlobalParameter asset named by parameter, whose boolValue is the default, or, when parameter is
 * empty, the inherited parameterName with false as the default.
 */
using UnityEngine;

namespace StateMachine.Stateful.Condition.Parameter
{
    [Info( category = "Game.Parameter" )]
    public class GetBool : ParameterBase, IValidateAsset
    {
        [ParameterFilter]
        public string parameter;

        public BoolParameter parameterValue;

        public GetBool()
        {
        }

        public override void OnEnter()
        {
            // An empty parameter means the older name field is used; it is only warned about on
            // entry.
            if( string.IsNullOrEmpty( parameter ) )
            {
                Debug.LogWarning( "Old-style global parameters found", this.stateMachine.behaviour );
            }
        }

        /// <summary>
        /// Reports the asset as invalid while parameter is empty.
        /// </summary>
        public bool ValidateAsset()
        {
            if( string.IsNullOrEmpty( this.parameter ) )
            {
                return false;
            }
            return true;
        }

        public override bool Validate()
        {
            if( string.IsNullOrEmpty( this.parameter ) )
            {
                return parameterValue.Value == Storage.GetBool( "PARAM." + this.parameterName.Value, false );
            }
            else
            {
                var asset = Reference.GetAsset<GlobalParameter>( this.parameter );
                return parameterValue.Value == Storage.GetBool( "PARAM." + this.parameter, asset.boolValue );
            }
        }
    }
}
