/*
 * Drives a crafting interaction on a craft engine. The first interaction starts the recipe, a
 * later one while work runs opens the boost interface, and one after completion collects the
 * reward and marks the condition interacted. The engine and recipe are resolved lazily and cached.
 * While the state is active, inventory changes that touch the recipe's items refresh the target's
 * icon.
 */
using UnityEngine;
using System.Collections;

namespace StateMachine.Condition
{
	[Info( category="Game.Interaction",
	description="Like autocraft")]
	public class CraftInteraction : SimpleInteraction, IInteractionHandler {
		[GameObjectFilter(ReferenceFilterScope.CurrentScene, ReferenceLabel.CraftEngine)]
		[RequiredField(requiredType = DefaultReference.Owner)]
		public ReferenceParameter craftEngine;
		public IntParameter recipeIndex;

		CraftProgress progress;

		CraftEngine _engine;
		CraftEngine engine {
			get {
				// Cached after the first successful lookup; a null result is looked up again on
				// the next access.
				if( this._engine != null ) {
					return this._engine;
				}
				this._engine	= Reference.GetObject<CraftEngine>( this.craftEngine.Value );
				return this._engine;
			}
		}
		RecipeInfo _recipe;
		RecipeInfo recipe {
			get {
				if( this._recipe != null ) {
					return this._recipe;
				}
				// An index past the end of the engine's recipe list leaves the recipe null, which
				// makes isActive false and logs a warning on each access.
				if( this.engine != null && this.recipeIndex < this.engine.recipes.Count ) {
					this._recipe	= this.engine.recipes[this.recipeIndex.Value];
				} else {
					Debug.LogWarning("No engine or proper recipe found for CraftInteraction", this.stateMachine.behaviour);
				}
				return this._recipe;
			}
		}

		public override int priority {
			get {
				return 5;
			}
		}

		public override bool isActive {
			get {
				if( this.recipe == null ) {
					return false;
				}
				// Active while work is under way or finished, or when the player holds the
				// recipe's items.
				return this.engine.progress != null || Singleton<Inventory>.instance.HasItems(this.recipe.Items);
			}
		}

		protected override void InitIcon() {
			ProgressIcon icon = Object.Instantiate( GamePreferences.instance.deferredInteraciveIcon ).GetComponent<ProgressIcon>();
			icon.content.sprite	= this.recipe.sprite;
			icon.iconIgnoreDistance	= this.iconIgnoreDistance;
			icon.progress		= this.engine.progress;
			this._icon			= icon;
		}

		public override bool HandleInteraction( InteractiveObject obj ) {
			if( this.engine.progress == null ) {
				// The icon is pointed at the new progress so it shows the fresh work.
				this.interactionIcon.GetComponent<ProgressIcon>().progress	= this.engine.BeginWork( this.recipe );
			} else if( this.engine.progress.complete ) {
				this.engine.GainReward();
				this.interacted	= true;
			} else {
				BoostInterface.ShowInterface( this.engine.progress );
			}
			return true;
		}

		public override void OnEnter() {
			if( this.target == null ) {
				Debug.LogWarning("Failed to enter CraftInteraction for " + this.stateMachine.behaviour.name, this.stateMachine.behaviour);
				return;
			}
			// Subscriptions are made only after the target check passes; OnExit removes them.
			Singleton<Inventory>.instance.ItemAdded		+= this.OnInventoryChanged;
			Singleton<Inventory>.instance.ItemRemoved	+= this.OnInventoryChanged;
			this.interacted	= false;
			base.OnEnter();
		}

		public override void OnExit() {
			base.OnExit();
			Singleton<Inventory>.instance.ItemAdded		-= this.OnInventoryChanged;
			Singleton<Inventory>.instance.ItemRemoved	-= this.OnInventoryChanged;
		}

		IEnumerator OnInventoryChanged( InventoryChangedEventArgs args ) {
			if( this.engine == null || this.recipe == null ) {
				yield break;
			}
			InteractiveObject	interactive	= Reference.GetObject<InteractiveObject>( this.target.Value );
			if( interactive == null ) {
				yield break;
			}
			// Only a change to one of the recipe's items refreshes the icon, and only once per
			// event.
			foreach( CountedItem item in this.recipe.Items ) {
				if( args.item.gameItem == item.gameItem ) {
					interactive.RefreshIcon();
					break;
				}
			}
			yield break;
		}
	}
}
