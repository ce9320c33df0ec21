/*
 * Looks up the LocationInfo asset for the chosen location and loads its start scene, passing
 * skipMap on to the level change.
 */
using System;
using StateMachine;

namespace StateMachine.Action.Character {
	[Info (
	category = "Game.Character"
	)]
	public class ChangeLocation : StateAction
	{
		[LocationFilter]
		public ReferenceParameter location;
		public bool skipMap;

		public override void OnEnter ()
		{
			LocationInfo locationInfo = Reference.GetAsset <LocationInfo>(location);
			Preloader.ChangeLevel(locationInfo.startScene, skipMap : skipMap);
		}
	}
}
