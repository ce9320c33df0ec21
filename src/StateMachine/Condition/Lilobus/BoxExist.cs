/*
 * Condition that checks whether a configured box is present in the lilobus and, if so, which
 * crafted decor it holds. A missing box compares against the negated exists flag. A present box
 * fails unless exists is set, and then its decor must match the configured decor, where no
 * configured decor requires an empty box.
 */
using System.Linq;
using StateMachine;
using UnityEngine;

namespace StateMachine.Condition.Lilobus
{
    [System.Serializable]
    [Info(category="Game.Lilobus", description="Player has box in lilobus")]
    public class BoxExist : StateCondition
    {
        [Tooltip("Box to test."), BoxFilter]
        [RequiredField(DefaultReference.Required, true, true)]
        public ReferenceParameter boxArtikul;
        [Tooltip("Is box exists"), RequiredField(DefaultReference.Required, true, true)]
        public BoolParameter exists;
        [Tooltip("Box contain decor"), DecorFilter]
        [RequiredField(DefaultReference.Required, true, true)]
        public ReferenceParameter decorArtikul;
        #region implemented abstract members of Condition
        public override bool Validate()
        {
            // Without a resolvable box asset, the condition logs a warning and always fails.
            var boxInfo = Reference.GetAsset<BoxArtikulInfo>(boxArtikul.Value);
            if (boxInfo == null)
            {
                Debug.LogWarning("You check box existance, but no box provided as argument on " + stateMachine.behaviour.name + " (" + stateMachine.behaviour.currentState.name + ")");
                return false;
            }
            // If the scene has no box object, the result is !exists, e.g. exists=false with no box
            // gives true.
            var box_go = LilobusController.GetLilobusBoxGameObject(boxInfo.InstanceUID);
            if (box_go == null)
            {
                // box not exists
                return !exists.Value;
            }
            // The box exists, so expecting absence fails.
            if (!exists.Value)
            {
                return false;
            }
            // Looks up the stored box entry whose artikul id equals the configured id, to read the
            // decor recorded in it.
            var box = Storage.lilobusBoxes.Where(box_ => box_.boxArtikul.InstanceUID == boxArtikul.Value).First();
            var decorArt = box.decorArtikul;
            // box with deleted decor
            if (decorArt && Storage.lilobusDecors.Where(decor_ => decor_.decorArtikul.InstanceUID == decorArt.InstanceUID).First().state != LilobusDecorState.CRAFTED)
            {
                // A decor whose stored state is not CRAFTED counts as no decor.
                decorArt = null;
            }
            // With no decor configured, only an empty box passes.
            if (decorArtikul.Value == null)
            {
                return decorArt == null;
            }
            if (decorArt == null)
            {
                return false;
            }
            // Otherwise the box's crafted decor id must equal the configured decor id.
            return decorArt.InstanceUID == decorArtikul.Value;
        }
    }
    #endregion
}
