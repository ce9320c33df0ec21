/*
 * Stateful craft action that shows or hides one recipe slot by setting or clearing its bit in the
 * engine's visible-recipes mask.
 */
using System;
using UnityEngine;

using StateMachine.Action;
using StateMachine.Action.Audio;
namespace StateMachine.Stateful.Action.Craft
{
	[Info(category="Game.Craft")]
    [StateArguments("craft::visibility", "show", "recipePosition")]
	public class ShowOrHideRecipe : CraftAction
	{
		public IntParameter recipePosition;
		public BoolParameter show;

		public override void Execute (GameObject go)
		{
            var engine = go.GetComponent<CraftEngine>();
            // Example: position 3 gives mask 8 (binary 1000). C# uses only the low five bits of
            // the shift count, so position 32 maps back to bit 0.
            var recipeMask = (1 << recipePosition.Value);
            if (show.Value)
            {
                engine.visibleRecipes |= recipeMask;
            }
            else
            {
                // Clears only that bit and leaves other recipes unchanged.
                engine.visibleRecipes &= (~recipeMask);
            }
		}
	}
}
