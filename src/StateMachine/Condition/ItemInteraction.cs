/*
 * Extends the simple interaction so that it counts only while the inventory holds a configured
 * item, and shows an icon carrying that item's sprite. OnEnter subscribes to the inventory's add
 * and remove events, and OnExit unsubscribes after the base handler is removed. While the state is
 * active, an inventory change to the matching item refreshes the target's icon. Priority and
 * isActive both depend on this class rather than the base defaults.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using StateMachine.Action;

using GameObject = UnityEngine.GameObject;
using Resources = UnityEngine.Resources;
using File = System.IO.File;
using UnityEngine.UI;
using Path = System.IO.Path;

namespace StateMachine.Condition
{
	[Info(category = "Game.Interaction", description="Interacton with object based on items in inventory",
    url="Link")]
	public class ItemInteraction : SimpleInteraction, IInteractionHandler
	{
        [Tooltip("Item to for interaction"), ItemFilter]
        public ReferenceParameter item;

        /// <summary>
        /// Returns 1, which outranks the base class's 0.
        /// </summary>
        public override int priority
        {
            get { return 1; }
        }

        public override bool isActive
        {
            // The interaction is active only while the inventory reports holding the configured
            // item.
            get { return Inventory.instance.HasItem(item.Info as GameItem); }
        }

        protected override void InitIcon()
        {
            var gameItem = item.Info as GameItem;
            // Uses the item icon prefab instead of the rhomb or exit prefab, and copies the
            // distance setting just as the base InitIcon does.
            _icon = UnityEngine.Object.Instantiate(GamePreferences.instance.itemInteractiveIcon).GetComponent<InteractionIcon>();
            _icon.transform.Find("Content").GetComponent<Image>().sprite = gameItem.sprite;
            _icon.iconIgnoreDistance = iconIgnoreDistance;
        }

		public override void OnEnter()
		{
			// This checks the ReferenceParameter itself, not the resolved object. When it is null,
			// neither the inventory events nor the base handler registration are set up.
			if (target == null)
			{
                Debug.LogWarning("Failed to enter ItemInteraction for " + stateMachine.behaviour.name);
				return;
			}

			(Inventory.instance).ItemAdded += OnInventoryChanged;
            (Inventory.instance).ItemRemoved += OnInventoryChanged;

            // Clears any interaction left over from an earlier activation before the base class
            // registers this handler.
            interacted = false;
			base.OnEnter();
		}

        public override void OnExit()
        {
            // Removes the handler first, then stops listening to inventory changes.
            base.OnExit();

			(Inventory.instance).ItemAdded -= OnInventoryChanged;
			(Inventory.instance).ItemRemoved -= OnInventoryChanged;
        }

        /// <summary>
        /// Without the item, the call does nothing and interacted stays unchanged. With the item,
        /// the base energy check runs.
        /// </summary>
        public override bool HandleInteraction(InteractiveObject obj)
        {
            if (Inventory.instance.HasItem(item.Info as GameItem))
            {
                base.HandleInteraction(obj);
            }
            // Returns true in both cases, whereas the base handler returns false.
            return true;
        }

        IEnumerator OnInventoryChanged(InventoryChangedEventArgs args)
        {
			// Reacts only when the target object exists and the changed item matches the
			// configured one, e.g. removing a different item leaves the icon alone.
			if(target.Object != null && args.item.gameItem == item.Info)
			{
                var interactive = target.Object.GetComponent<InteractiveObject>();
                if (interactive)
                {
                    interactive.RefreshIcon();
                }
			}
            yield break;
        }
	}
}
