/*
 * Base interaction condition. On entering its state it registers itself as a handler on the
 * target's InteractiveObject, and on exit it removes itself. HandleInteraction records an
 * interaction, gated on energy when requireEnergy is set. Validate reports that record once and
 * then clears it. The icon is created lazily from preference prefabs and recreated after removal.
 * Subclasses override priority, isActive, InitIcon and the handler to add requirements.
 */
using UnityEngine;
using System;

using StateMachine.Action;

using GameObject = UnityEngine.GameObject;
using Resources = UnityEngine.Resources;
using File = System.IO.File;
using UnityEngine.UI;
using Path = System.IO.Path;

namespace StateMachine.Condition
{
	[Info(category = "Game.Interaction", description="Simple interaction with level objects",
    url="Link")]
	public class SimpleInteraction : StateCondition, IInteractionHandler
	{
        /// <summary>
        /// Chooses which preference prefab InitIcon instantiates: Exit uses the exit icon, and
        /// everything else uses the interactive icon.
        /// </summary>
        public enum InteractionIconType : int
        {
            Rhomb,
            Exit,
        }

        [RequiredField(DefaultReference.Owner, true, true), GameObjectFilter(ReferenceFilterScope.CurrentScene, ReferenceLabel.Interactive)]
        [Tooltip("Object to interact with")]
        public ReferenceParameter target;
        [Tooltip("Is this interaction require energy or not?")]
		public bool requireEnergy = false;

		[Tooltip("Does icon visibility depends on distance from character")]
		public bool iconIgnoreDistance = false;

        public InteractionIconType interactionIconType = InteractionIconType.Rhomb;

        /// <summary>
        /// Set by HandleInteraction and consumed by Validate, so one interaction satisfies the
        /// condition only once.
        /// </summary>
        protected bool interacted = false;
        /// <summary>
        /// Cached icon instance that the interactionIcon getter rebuilds when it is null or flagged
        /// as removed.
        /// </summary>
        protected InteractionIcon _icon = null;

        /// <summary>
        /// Defaults for subclasses to override; the base class uses priority 0 and is always
        /// active.
        /// </summary>
        public virtual int priority
        {
            get{ return 0; }
        }

        public virtual bool isActive
        {
            get { return true; }
        }

		/// <summary>
		/// The base class requires both position and animation; subclasses may return false.
		/// </summary>
		public virtual bool requirePosition {
			get {
				return true;
			}
		}

		public virtual bool requireAnimation {
			get {
				return true;
			}
		}

        public virtual InteractionIcon interactionIcon
        {
            get
            {
				// initialize 1 time per target or recreate, if object already removed
                if (_icon == null || _icon.removed)
                {
                    // Creates the icon on first access, or again after the previous instance has
                    // been removed.
                    InitIcon();
                }
                return _icon;
            }
        }

        /// <summary>
        /// Instantiates a new icon from the selected prefab and copies the distance setting onto
        /// it.
        /// </summary>
        protected virtual void InitIcon()
        {
            var sample = interactionIconType == InteractionIconType.Exit ?
                GamePreferences.instance.exitIcon :
                GamePreferences.instance.interactiveIcon;
            _icon = UnityEngine.Object.Instantiate(sample).GetComponent<InteractionIcon>();
            _icon.iconIgnoreDistance = iconIgnoreDistance;
		}

		public override void OnEnter()
		{
            var targetObject = target.Object;
            InteractiveObject interactive = null;
            if (targetObject != null)
            {
                interactive = targetObject.GetComponent<InteractiveObject>();
            }
			// Covers both a missing target object and a target without InteractiveObject; either
			// logs a warning and registers nothing.
			if (interactive == null)
			{
                Debug.LogWarning("Failed to enter SimpleInteraction for " + stateMachine.behaviour.name, stateMachine.behaviour);
				return;
			}
			// From here on, the InteractiveObject can call HandleInteraction on this condition.
			interactive.AddHandler(this);
        }

        /// <summary>
        /// Silently skips removal when the object or its InteractiveObject is gone.
        /// </summary>
        public override void OnExit()
        {
            var targetObject = target.Object;
            if (targetObject != null)
			{
				var interactive = targetObject.GetComponent<InteractiveObject>();
                if (interactive != null)
                {
                    interactive.RemoveHandler(this);
                }
            }
        }

        /// <summary>
        /// Reads and clears the flag in one call, e.g. one interaction followed by two Validate
        /// calls yields true and then false.
        /// </summary>
        public override bool Validate()
        {
            bool interacted = this.interacted;
            this.interacted = false;
            return interacted;
        }

        public virtual bool HandleInteraction(InteractiveObject obj)
		{
			if (requireEnergy)
			{
				// Counts as interacted only when at least one energy item is held; this method
				// does not change the count.
				interacted = Inventory.instance.GetItem(Model.ENERGY_UID).count > 0;
                if (!interacted)
                {
                    // Without energy, the buy-energy window opens and the interaction is not
                    // recorded.
                    BuyEnergyInterface.instance.Open();
                }
			}
			else
			{
                interacted = true;
			}
            // The base handler always returns false.
            return false;
        }
	}
}
