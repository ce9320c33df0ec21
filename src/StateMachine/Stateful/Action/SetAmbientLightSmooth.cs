/*
 * Changes the scene's ambient light through a ScenePreferences component, either restoring its
 * default or setting a custom colour, over a duration taken from timeout.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StateMachine.Stateful.Action
{
	[System.Serializable]
	[StateArguments( "AmbientLight")]
	[Info( category = "Game.RenderSettings",
	description = "Sets the color of the ambient light.",
	url = "http://docs.unity3d.com/ScriptReference/RenderSettings-ambientLight.html")]
	public class SetAmbientLightSmooth : StatefulAction {
		#region Public types
		public enum EAmbientColorType {
			RestoreDefault,
			Custom
		}		
		#endregion
		
		#region Public fields
		[HideInInspector]
		[PropertyValue]
		public ColorParameter	color;
		[PropertyValue()]
		public FloatParameter	timeout;
		[CompoundAttribute(EAmbientColorType.RestoreDefault)]
		[CompoundAttribute(EAmbientColorType.Custom, "color")]
		[PropertyValue()]
		public EAmbientColorType	colorType	= EAmbientColorType.Custom;
		#endregion
		
		/// <summary>
		/// Limits the target picker to ScenePreferences objects in the current location.
		/// </summary>
		public override void ConfigureReferenceFilter( GameObjectFilter filter ) {
			filter.SetupSearchPattern( ReferenceFilterScope.CurrentLocation, ReferenceLabel.ScenePreferences );
		}

		public override void Execute( GameObject go ) {
			float	duration	= 0f;
			if( this.timeout != null ) {
				duration	= this.timeout.Value;
			}
			// A persistent action passes a zero duration, whatever timeout holds.
			if( this.persistent ) {
				duration	= 0f;
			}

			ScenePreferences	prefs	= null;
			if( go != null ) {
				prefs	= go.GetComponent<ScenePreferences>();
			}
			// Falls back to ScenePreferences.current when the target has no ScenePreferences; if
			// that is also null, nothing changes.
			if( prefs == null ) {
				prefs	= ScenePreferences.current;
			}
			if( prefs != null ) {
				if( this.colorType == EAmbientColorType.RestoreDefault ) {
					prefs.RestoreAmbientLight( duration );
				} else {
					prefs.SetCustomAmbientLight( this.color.Value, duration );
				}
			}
		}
	}
}
