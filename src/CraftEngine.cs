/*
 * Interaction handler for a crafting machine that registers with its InteractiveObject at priority
 * 3 while its interface is enabled. Its recipe list is built once from the machine's CraftInfo,
 * filtered by the user's A/B test groups. Start waits for Storage and then loads any craft in
 * progress. A click opens the craft interface, opens the boost interface, or collects the reward,
 * depending on that progress. Setting progress makes the InteractiveObject re-pick its icon, which
 * this engine creates lazily as a ProgressIcon.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

[AddComponentMenu("Game/Craft Engine")]
[RequireComponent(typeof(InteractiveObject))]
[RequireComponent(typeof(StatefulObject))]
public class CraftEngine : ManagedObject, IInteractionHandler
{
	[CraftMachineFilter]
	public string craftMachineUid;
    private List<RecipeInfo> _recipes;
    private bool interfaceEnabled;

    [HideInInspector]
    public int visibleRecipes;
    [HideInInspector]
    public bool iconIgnoreDistance;

    private InteractiveObject _interactiveObject;

	public InteractionIcon miniIcon;
	
	public ProgressIcon progressIcon;
	
	private CraftProgress _progress;

    public override ReferenceLabel associatedReferenceType
    {
        get { return ReferenceLabel.CraftEngine; }
    }

    /// <summary>
    /// Built on first read and then cached. ab_test_id, ab_test_type and recipes_uids are parallel
    /// arrays. The first entry whose test and group match the user gives a one-recipe list.
    /// Otherwise every entry with test id 0 is used. Example: ids {0,0,7} with the user in test 7's
    /// matching group gives only recipe 2; otherwise recipes 0 and 1.
    /// </summary>
    public List<RecipeInfo> recipes
    {
        get
        {
            if (this._recipes != null)
                return this._recipes;
            this._recipes = new List<RecipeInfo>();
            CraftInfo info = Reference.GetAsset<CraftInfo>(this.craftMachineUid);            
            for (int i = 0; i < info.ab_test_id.Length; i++)
            {
                if (Storage.userABTests.Where(s => s.ab_test_id == info.ab_test_id[i] && (int)s.group == info.ab_test_type[i]).Count() > 0)
                {
                    this._recipes.Add(Reference.GetAsset<RecipeInfo>(info.recipes_uids[i]));
                    return this._recipes;
                }
            }
            for (int i = 0; i < info.ab_test_id.Length; i++)
            {
                if (info.ab_test_id[i] == 0)
                {
                    this._recipes.Add(Reference.GetAsset<RecipeInfo>(info.recipes_uids[i]));
                }
            }
            return this._recipes;
        }
    }

    public bool requireAnimation
    {
        get { return true; }
    }

    public bool requirePosition
    {
        get { return true; }
    }

    public int priority
    {
        get { return 3; }
    }

    public bool isActive
    {
        get { return this.interfaceEnabled; }
    }

    private InteractiveObject interactiveObject
    {
        get
        {
            if (this._interactiveObject == null)
            {
                this._interactiveObject = this.GetComponent<InteractiveObject>();
            }
            return this._interactiveObject;
        }
    }

    public InteractionIcon interactionIcon
    {
        get
        {
            // With the interface off, the stored icon reference is dropped and no icon is offered.
            if (!this.interfaceEnabled)
            {
                this.progressIcon = null;
                return null;
            }
            // A fresh icon is made when there is none or the old one was removed. Its sprite is
            // set only when a craft is running.
            if (this.progressIcon == null || this.progressIcon.removed)
            {
                GameObject obj = GameObject.Instantiate(GamePreferences.instance.craftProgressIcon);
                this.progressIcon = obj.GetComponent<ProgressIcon>();
                this.progressIcon.iconIgnoreDistance = this.iconIgnoreDistance;
                this.progressIcon.progress = this.progress;
                if (this.progress != null)
                {
                    this.progressIcon.content.sprite = this.progress.recipe.sprite;
                }
            }
            return this.progressIcon;
        }
    }

    public CraftProgress progress
    {
        get
        {
            return this._progress;
        }
        set
        {
            // The icon is refreshed only on a real change. That refresh re-picks the
            // InteractiveObject's main handler and can swap its icon.
            bool changed = this._progress != value;
            this._progress = value;
            
            if(changed){
                this.GetComponent<InteractiveObject>().RefreshIcon();
            }
        }
    }
    
    public System.Collections.IEnumerator Start()
    {
        // Storage data must be ready before the saved craft can be read, so the coroutine waits
        // one frame end at a time. A null result means nothing is being crafted.
        while (!Storage.Ready)
        {
            yield return new WaitForEndOfFrame();
        }
        this.progress = Storage.GetCraftProgress(this.InstanceUID);
        if (this.progressIcon)
        {
            this.progressIcon.progress = progress;
        }
    }
    
    public void EnableInterface()
    {
		this.interfaceEnabled = true;
		this.GetComponent<InteractiveObject>().AddHandler(this);
    }
    
    public void DisableInterface()
    {
		this.interfaceEnabled = false;
		this.interactiveObject.RemoveHandler(this);
    }

	/// <summary>
	/// Always returns true, so handlers of lower priority never run after this one. The choice: no
	/// progress opens crafting, time left opens boosting, and no time left collects.
	/// </summary>
	public bool HandleInteraction(InteractiveObject obj){
		if(this.progress == null)
		{
            CraftInterface.ShowInterface(this);
		}
        else if (this.progress.remainingTime > 0)
		{
            BoostInterface.ShowInterface(this.progress);
		}
		else
        {
            this.GainReward();
		}
        return true;
	}
	
	public void GainReward()
	{
        // Does nothing unless a craft exists and its remaining time has reached zero.
        if (this.progress == null || !this.progress.complete)
            return;
        List<CountedItem> items = this.progress.Complete();
		
		foreach(var i in items)
		{
            var process = UIAnimation.AnimateItemAppearance(i, this.gameObject);
			// progress is still set inside the loop because its recipe names the statistic. It is
			// cleared only afterwards, which also refreshes the icon.
			Inventory.instance.AddItem<CraftTraffic>(i, false, process).WithSpecificSource(this.progress.recipe.StatisticName);
		}
		this.progress = null;
	}

    public CraftProgress BeginWork(RecipeInfo recipe){
		// Only one craft runs at a time: while one exists, it returns null and consumes nothing.
		if(this.progress != null)
			return null;
		this.progress = Storage.CraftStart(this.InstanceUID, recipe.InstanceUID);

        if (this.interfaceEnabled)
        {
            this.progressIcon.content.sprite = this.progress.recipe.sprite;
            this.progressIcon.progress = progress;
        }

        // begin consuming materials
        foreach (CountedItem i in recipe.Items)
        {
			// Materials are removed after Storage has started the craft. Each removal is tagged
			// with the recipe's statistic name, "length" and the recipe's craft time in seconds.
			Inventory.instance.RemoveItem<CraftTraffic>(i.gameItem, i.count, false).WithSpecificSource(recipe.StatisticName).WithCustomSubject("length").WithSpecificSubject(recipe.craft_seconds.ToString());
        }
		return this.progress;
	}
}
