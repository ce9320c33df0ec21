/*
 * Condition tied to the shared yes/no prompt window. In Accepted mode, OnEnter opens the prompt
 * and the condition passes once the yes callback has fired. In Declined mode it opens nothing and
 * passes whenever nothing has been accepted and the prompt window is closed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StateMachine.Condition
{
    [Info(category = "Game.Interaction", description = "Show prompt window with yes/no answers",
    url = "Link")]
    public class PromptMessage : StateCondition
    {
        public enum PromptConditionType
        {
            Accepted,
            Declined,
        }

        /// <summary>
        /// The caption and message fields belong only to the Accepted mode, because only that mode
        /// opens a prompt.
        /// </summary>
        [Compound(PromptConditionType.Accepted, "caption", "message")]
        [Compound(PromptConditionType.Declined)]
        public PromptConditionType condition;

		[HideInInspector, DefaultValue("Message")]
		public StringParameter caption;
        [RequiredField()]
        [HideInInspector]
        public StringParameter message;

        /// <summary>
        /// Set only by the prompt's accept callback; reset on every OnEnter so an earlier
        /// acceptance does not carry over.
        /// </summary>
        bool accepted = false;

        public override void OnEnter()
        {
            accepted = false;
            if (condition == PromptConditionType.Accepted)
            {
                // The callback runs only on acceptance, so declining leaves accepted false and the
                // Accepted condition never passes.
                PromptWindow.Prompt(message.Value, () =>
                {
                    accepted = true;
                }, caption.Value);
            }
        }

        public override bool Validate()
        {
            if (condition == PromptConditionType.Accepted && accepted)
            {
                return true;
            }
            // In Declined mode this instance never sets accepted, so the check reduces to whether
            // the prompt window is closed.
            if ((condition == PromptConditionType.Declined) && !accepted && !PromptWindow.instance.isOpened)
            {
                return true;
            }
            return false;
        }
    }
}
