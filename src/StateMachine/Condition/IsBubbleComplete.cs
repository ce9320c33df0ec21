/*
 * Passes only when the static Bubble counter is zero, that is, once no speech bubble remains.
 */
using UnityEngine;

namespace StateMachine.Condition
{
    [Info(category = "Game.CutScene",
    description = "Is dialog replica skipped by user (tap|next)",
    url = "Link")]
    public class IsBubbleComplete : StateCondition {
        public override bool Validate() {
            return Bubble.bubblesCount == 0;
        }
    }
}
