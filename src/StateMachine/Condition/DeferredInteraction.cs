/*
 * Runs a timed interaction that costs one item. The first interaction starts the saved progress
 * and takes the item, and later ones open the boost interface. Once progress is complete, the next
 * interaction cleans it up and marks the condition interacted.
 */
using UnityEngine;

namespace StateMachine.Condition
{
	[Info( category="Game.Interaction",
	       description="Deferred interaction with object based on item.")]
	public class DeferredInteraction : ItemInteraction, IInteractionHandler {
		public FloatParameter interactionTime;

		InteractionProgress _progress;
		public InteractionProgress progress {
			get {
				if( this._progress != null ) {
					return this._progress;
				}
				// Progress is loaded or created for each target and item pair, and its duration is
				// overwritten with this condition's interactionTime.
				this._progress	= InteractionProgress.LoadOrCreate( this.target.Value, this.item.Value );
				this._progress.interactionTime	= this.interactionTime.Value;
				return this._progress;
			}
		}

		public override int priority
		{
			get { return 5; }
		}

		public override bool isActive
		{
			// Stays active after the item is spent, because started progress keeps it active.
			get { return this.progress.started || Singleton<Inventory>.instance.HasItem( this.item.Info as GameItem ); }
		}

		protected override void InitIcon()
		{
			GameItem item = this.item.Info as GameItem;
			ProgressIcon icon = Object.Instantiate( GamePreferences.instance.deferredInteraciveIcon ).GetComponent<ProgressIcon>();
			icon.content.sprite = item.sprite;
			icon.iconIgnoreDistance = this.iconIgnoreDistance;
			icon.progress = this.progress;
			this._icon = icon;
		}

		public override bool HandleInteraction( InteractiveObject obj )
		{
			if( !this.progress.started ) {
				this.progress.Start();
				// '<CleaningTraffic>' used intentionally for causes of GPRO-69
				Singleton<Inventory>.instance.RemoveItem<CleaningTraffic>( this.item.Info as GameItem, 1, true ).WithSpecificSource( this.progress.interactionTime.ToString() );
				return true;
			}
			if( this.progress.complete ) {
				this.progress.Cleanup();
				this.interacted = true;
				return true;
			}
			BoostInterface.ShowInterface( this.progress );
			return true;
		}
	}
}
