/*
 * Timer state for one craft on one engine, measured on the TrueTime.realtimeSinceStartup clock
 * that completeAt also uses. The recipe is loaded on first use. Boost and Complete pass the engine
 * and recipe ids on to Storage.
 */
using UnityEngine;
using System.Collections.Generic;

public class CraftProgress : IInteractionProgress
{
	public string engineUid;
    public string recipeUid;
    public float completeAt;
	
	RecipeInfo _recipe;
	
    public CraftProgress(string engineUid, string recipeUid, float completeAt){
        this.engineUid = engineUid;
        this.recipeUid = recipeUid;
        this.completeAt = completeAt;
    }
	
	public RecipeInfo recipe{
		get{
            // An empty recipe id gives null and is not looked up.
            if (string.IsNullOrEmpty(this.recipeUid))
                return null;
			if(this._recipe == null)
				this._recipe = Reference.GetAsset<RecipeInfo>(this.recipeUid);
			return this._recipe;
		}
	}

    public float remainingTime
    {
        get
        {
            // Turns negative once the finish time has passed, which is what complete tests for.
            return this.completeAt - TrueTime.realtimeSinceStartup;
        }
    }

    public void Boost()
    {
        Storage.CraftSpeedUp(this.engineUid, this.recipeUid, this.remainingTime);
        // After a boost, the craft finishes half a second later on the same clock.
        this.completeAt = TrueTime.realtimeSinceStartup + 0.5f;
    }

    public List<CountedItem> Complete()
    {        
        return Storage.CraftStop(this.engineUid, this.recipeUid);
    }

    public bool started
    {
        get { return true; }
    }
    public bool complete
    {
        get { return this.remainingTime <= 0; }
    }

    public float value
    {
        // The share of time still left, from 1 at the start down to 0. For example, 30 s left of a
        // 120 s recipe gives 0.25. It goes below zero after the finish.
        get { return this.remainingTime / this.recipe.craft_seconds; }
    }

    public Sprite sprite
    {
        get
        {
            return this.recipe.sprite;
        }
    }
}
