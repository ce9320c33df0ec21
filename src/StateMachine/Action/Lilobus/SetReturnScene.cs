/*
 * Writes the chosen scene's reference value to Storage under the key sysLastUserSceneUID on state
 * entry; the scene field is required and may name any scene.
 */
using UnityEngine;

namespace StateMachine.Action.Lilobus
{
	[Info( category = "Game.Lilobus",
	description = "Set scene for return from lilobus",
	url = "Link")]
	public class SetReturnScene : StateAction {
		[Tooltip( "Scene for return." )]
		[ RequiredField( requiredType = DefaultReference.Required, editableDefault = true, editableValue = true )]
		[AnySceneFilter]
		public ReferenceParameter scene;
		public override void OnEnter(){
			Storage.SetString("sysLastUserSceneUID", scene.Value );
		}
	}
}
