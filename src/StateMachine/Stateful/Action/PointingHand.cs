/*
 * Stateful action that shows a pointing hand with the chosen orientation, adding the holder
 * component when needed, or hides it when the orientation is Disabled.
 */
using UnityEngine;

using StateMachine.Action;
using StateMachine.Action.Audio;

using GameObject = UnityEngine.GameObject;
using Color = UnityEngine.Color;
using Resources = UnityEngine.Resources;

namespace StateMachine.Stateful.Action
{
	[Info(category = "Game.Object"), StateArguments("pointingHand", "orientation")]
    public class PointingHand : StatefulAction
	{
		public HandOrientation orientation;

		public override void Execute (GameObject go)
		{
			var pointingHandHolder = go.GetComponent<PointingHandHolder>();

			// Any orientation other than Disabled shows the hand and creates the holder if it is
			// missing.
			if (orientation != HandOrientation.Disabled)
			{
				if (pointingHandHolder == null)
				{
					pointingHandHolder = go.AddComponent<PointingHandHolder>();
				}
				pointingHandHolder.ShowPointingHand(orientation);
			}
			else if (pointingHandHolder != null)
			{
				// Disabled on an object without a holder does nothing.
				pointingHandHolder.HidePointingHand();
			}
		}

		public override object DeserializeParameter (System.Type type, string val)
		{
			// Maps boolean strings onto orientations: "true" becomes TopLeft and "false" becomes
			// Disabled. Other strings go through the base deserializer.
			switch (val)
			{
			case "true":
				return HandOrientation.TopLeft;
			case "false":
				return  HandOrientation.Disabled; 
			}
			return base.DeserializeParameter (type, val);
		}
	}
}
