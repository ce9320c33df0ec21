/*
 * Condition that checks whether the decor craft interface is open for a given lilobus box. The
 * result equals is_showed when the interface is open on that box, and the negation when it is
 * closed, absent or showing another box.
 */
using StateMachine;
using UnityEngine;

namespace StateMachine.Condition.Lilobus
{
    [System.Serializable]
    [Info(category="Game.Lilobus", description="Player open decor craft interface")]
    public class IsDecorCraftInterface : StateCondition
    {
        [Tooltip("Box to test."), BoxFilter]
        [RequiredField(DefaultReference.Required, true, true)]
        public ReferenceParameter boxArtikul;
        [Tooltip("Is craft window showed"), RequiredField(DefaultReference.Required, true, true)]
        public BoolParameter is_showed;

        #region Condition implementation

        public override bool Validate()
        {
            // Without a resolvable box asset, the condition logs a warning and fails regardless of
            // is_showed.
            var boxInfo = Reference.GetAsset<BoxArtikulInfo>(boxArtikul.Value);
            if (boxInfo == null)
            {
                Debug.LogWarning("You check box context, but no box provided as argument on " + stateMachine.behaviour.name + " (" + stateMachine.behaviour.currentState.name + ")");
                return false;
            }

            // context not created
            if (!LilobusCraftInterface.HasInstance || !LilobusCraftInterface.instance.isOpened)
            {
                // A missing or closed interface counts as not shown, so only is_showed=false
                // passes.
                return !is_showed;
            }
            // When the interface is open on a different box, the result is the negation of
            // is_showed.
            return LilobusCraftInterface.instance.UserBox.boxArtikul.InstanceUID == boxInfo.InstanceUID ? is_showed.Value : !is_showed;
        }
        #endregion
    }
}
