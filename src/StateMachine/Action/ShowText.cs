/*
 * Shows a speech bubble over a character on state entry and finishes at once, without waiting for
 * the bubble to close. The character is the player, the state machine's owner or a scene object
 * chosen in customCharacter. The bubble text goes through Model.GetText before it is displayed.
 */
using UnityEngine;

namespace StateMachine.Action
{
	[Info( category = "Game.Text",
	       description = "Show 3d text on the screen",
	       url = "Link")]
	public class ShowText : StateAction{
		[Tooltip("Text to show")]
		public StringParameter text;
		[Tooltip("How long text should be shown")]
		public FloatParameter animationTime;
		/// <summary>
		/// Each CompoundAttribute pairs a choice with the field it reveals; only Custom shows the
		/// otherwise hidden customCharacter.
		/// </summary>
		[CompoundAttribute(CharacterType.MainCharacter)]
		[CompoundAttribute(CharacterType.Owner)]
		[CompoundAttribute(CharacterType.Custom, "customCharacter")]
		public CharacterType character;
		[GameObjectFilter(ReferenceFilterScope.CurrentScene, ReferenceLabel.UIAttachment)]
		[HideInInspector]
		public ReferenceParameter customCharacter;

		public override void OnEnter(){
			string textForShow = this.text.Value;
			// Empty or null text finishes the action without creating a bubble.
			if( textForShow == string.Empty || textForShow == null){
				Finish();
				return;
			}

            UIAttachment attachment = null;
            switch( this.character ) {
            case CharacterType.MainCharacter:
                attachment = Singleton<PlayerController>.instance.GetComponent<UIAttachment>();
                break;
            case CharacterType.Owner:
                attachment = this.stateMachine.behaviour.GetComponent<UIAttachment>();
                break;
            case CharacterType.Custom:
                attachment = Reference.GetObject<UIAttachment>( customCharacter.Value );
                break;
            }

            // A character with no UIAttachment logs a warning and finishes the action with no
            // bubble.
            if (attachment == null ) {
                Debug.LogWarning("Can't find " + this.character.ToString(), this.stateMachine.behaviour);
                Finish();
                return;
            }
			
			GameObject bubble = Object.Instantiate(GamePreferences.instance.bubble);
			Bubble bubbleController = bubble.GetComponent<Bubble>();
			bubbleController.attachment = attachment;
			bubbleController.text.text = Model.GetText(textForShow);
			bubbleController.timeToShow = this.animationTime.Value;
			Singleton<GameInterface>.instance.AddBubble(bubble);
			Finish();
		}
	}
}
