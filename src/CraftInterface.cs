/*
 * Crafting window for one CraftEngine. It lists the recipes the engine marks visible, shows the
 * selected recipe's ingredients, and enables Craft only while the inventory holds all of them. For
 * a fixed period that starts when a recipe's discount end time is first read, with the start
 * persisted in Storage, missing purchasable ingredients can be bought at a reduced price, and the
 * discount block replaces the craft button while that offer stands. StartCraft closes the window,
 * and the Disable coroutine starts the engine's work after the close delay. Inventory events and
 * the per-frame countdown keep the button state current.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public class CraftInterface : GameWindow<CraftInterface>
{
	public RectTransform					recipesContainer;
	public RectTransform					ingridientsContainer;
	public TextMeshProUGUI					caption;
	public TextMeshProUGUI					periodTitle;
	public List<TextMeshProUGUI>			discountOldPriceTitle;
	public TextMeshProUGUI					discountCostText;
	public TextMeshProUGUI					discountClockText;
	public TextMeshProUGUI					discountAmountText;
	public GameObject						recipeButtonPrefab;
	public GameObject						ingridientPrefab;
	public RectTransform					discountBlock;
    public Button                           discountButton;
    public RectTransform					craftButtonBlock;
    public Button                           craftButton;

	CraftEngine								engine;
	/// <summary>
	/// Set by StartCraft and consumed in Disable, so work begins only after the window has closed.
	/// </summary>
	bool									bStartCraft;

	public RecipeInfo						recipe { get; protected set; }

	public override int						sortOrder { get { return 49; } }

	public void Start()
	{
		// Delete all previous nodes
		for (int i = recipesContainer.childCount - 1; i >= 0; i--)
			Destroy(recipesContainer.GetChild(i).gameObject);
		// Draw every recipe
		for (int i = 0; i < engine.recipes.Count; i++) {
			// visibleRecipes is a bit mask with bit i for recipe i; for example, 5 (binary 101)
			// shows recipes 0 and 2.
			if ((engine.visibleRecipes & (1 << i)) == 0)
				continue;
			var r = engine.recipes [i];
			// Instantiate Button
			var btn = Instantiate(recipeButtonPrefab);
			btn.GetComponent<RectTransform>().SetParent(recipesContainer, false);
            btn.GetComponentInChildren<Image>(true).sprite = r.sprite;
			btn.GetComponentInChildren<Text>(true).text = r.OriginalName;
		}
		// Selects the first entry of engine.recipes.
		SetActiveRecipe(0);

		Inventory.instance.ItemAdded += OnInventoryChanged;
		Inventory.instance.ItemRemoved += OnInventoryChanged;

		// Formats the percentage with two digits; for example, 5 shows "05%".
		discountAmountText.text = Model.SC_CRAFT_DISCOUNT_VALUE.ToString("00") + "%";
	}

    #region DISCOUNT HANDLERS

    /// <summary>
    /// MinValue means no cached end time; ResetDiscountTimer restores it.
    /// </summary>
    System.DateTime _discountEndsAt = System.DateTime.MinValue;
    System.DateTime discountEndsAt {
        get {
            if (_discountEndsAt != System.DateTime.MinValue)
                return _discountEndsAt;

            // One key per engine and recipe. The first read stores the current time as the
            // discount start, and later reads return that stored start.
            var storageKey = string.Format("DISCOUNT.{0}:{1}", engine.InstanceUID, recipe.InstanceUID);
            var timeNow = System.DateTime.Now;
            var storageValue = Storage.GetString(storageKey, timeNow.ToString());
            Storage.SetString(storageKey, storageValue);

            // For example, a stored start T with a duration of 3600 seconds ends the discount at T
            // plus one hour.
            var startAt = System.DateTime.Parse(storageValue);
            return startAt + System.TimeSpan.FromSeconds(Model.SC_CRAFT_DISCOUNT_DURATION);
        }
    }

    /// <summary>
    /// Offered only while time remains, at least one ingredient is purchasable, and the inventory
    /// does not already hold those ingredients.
    /// </summary>
    public bool CheckDiscountAvaible() {
        var countedItems = recipe.Items.Where(i => i.gameItem.purchasable);
        return discountEndsAt > System.DateTime.Now
            && countedItems.Count() > 0
            && !Inventory.instance.HasItems(countedItems);
    }

    private float CalculateCurrentTotalCost() {
        var currentTotalCost = recipe.Items.Where(i => i.gameItem.purchasable)
                                                .Select(i => {
                                                   // Required amount minus the amount held; for
                                                   // example, needing 5 and holding 2 leaves a
                                                   // shortfall of 3, whose cost is taken.
                                                   var lackOfRecipeItem = i - Inventory.instance.GetItem(i.gameItemUID);
                                                   var itemPrice = lackOfRecipeItem.cost;
                                                   return itemPrice;
                                                })
                                                .SelectMany(i => i.priceItems)
                                                .Sum(i => i.count);
        return currentTotalCost;
    }

    private int CalculateCurrentDiscountedCost() {
        // For example, a value of 20 gives a factor of 0.8, so a total of 37 becomes ceil(29.6) =
        // 30.
        var discountK = 1f - Model.SC_CRAFT_DISCOUNT_VALUE * 0.01f;
        var currentDiscountedCost = Mathf.Ceil(CalculateCurrentTotalCost() * discountK);
        return (int)currentDiscountedCost;
    }


    #endregion


    void	OnDestroy()
	{
		if (Inventory.HasInstance)
		{
			Inventory.instance.ItemAdded -= OnInventoryChanged;
			Inventory.instance.ItemRemoved -= OnInventoryChanged;
		}
	}

	public void		StartCraft()
	{
		bStartCraft = true;
		Close();
	}

    public void		BuyAllWithDiscount() {
        var money = Inventory.instance.GetItem(Model.MONEY_UID).count;
        var discountedCost = CalculateCurrentDiscountedCost();
        // Without enough money, the bank window opens and nothing is bought.
        if (money < discountedCost) {
            BankWindow.instance.Open();
            return;
        }

        var countedItemsToBuy = recipe.Items.Where(i => i.gameItem.purchasable)
                                            .Select(i => i - Inventory.instance.GetItem(i.gameItemUID));

        // Charges the discounted price once, then adds each purchasable ingredient's shortfall,
        // tagging both with the recipe's statistic name.
        Inventory.instance.RemoveItem<DiscountTraffic>(Reference.GetAsset<GameItem>(Model.MONEY_UID), discountedCost)
            .WithSpecificSource(recipe.StatisticName);

        foreach (var itemToBuy in countedItemsToBuy) {
            Inventory.instance.AddItem<BuyTraffic>(itemToBuy.gameItemUID, itemToBuy.count)
                .WithSpecificSource(recipe.StatisticName);
        }

        // Records the discounted purchase for this recipe in Storage.
        Storage.BuyAllIngridientsWithDiscount(recipe.InstanceUID);
    }

    void    ResetDiscountTimer() {
        _discountEndsAt = System.DateTime.MinValue;
    }

    protected override System.Collections.IEnumerator Disable()
	{
		// Waits one second, then deactivates unless the window has been reopened in the meantime.
		yield return new WaitForSeconds(1);
		gameObject.SetActive(opened);
		if (bStartCraft)
		{
			bStartCraft = false;
			engine.BeginWork(recipe);
		}
	}

	/// <summary>
	/// Coroutine-shaped so it matches the inventory events; it only refreshes the button.
	/// </summary>
	public IEnumerator OnInventoryChanged(InventoryChangedEventArgs args)
	{
		UpdateCraftButton();
		yield break;
	}

	public void SetActiveRecipe(int index)
	{
		SetActiveRecipe(engine.recipes [index]);
	}

	public void SetActiveRecipe(RecipeInfo targetRecipe)
	{
        // Cleared before switching, so discountEndsAt is read for the new recipe.
        ResetDiscountTimer();

        // Delete all previous ingridients
        for (int i = ingridientsContainer.childCount - 1; i >= 0; i--)
			Destroy(ingridientsContainer.GetChild(i).gameObject);
		// Draw new recipe
		recipe = targetRecipe;
		caption.text = recipe.OriginalName;
		var ingridients = recipe.Items;
		for (int i = 0; i < ingridients.Count; i++)
		{
			var ing = ingridients [i];
			var obj = Instantiate(ingridientPrefab);
			obj.transform.SetParent(ingridientsContainer, false);
			obj.GetComponent<IngridientInterface>().ingridient = ing; 
		}
		// Replaces the #time placeholder with the recipe's craft duration.
		periodTitle.text = Model.GetText("gui.craft_time").Replace("#time", Model.TimeToString(recipe.craft_seconds, TimeFormat.TIME_HHh_MMm_SSs));

		UpdateCraftButton();
	}

    void Update() {
        // The countdown runs only while the discount block is visible.
        if (!discountBlock.gameObject.activeInHierarchy)
            return;

        var timeNow = System.DateTime.Now;
        // Once the discount expires, the refresh hides the discount block.
        if (discountEndsAt <= timeNow) {
            UpdateCraftButton();
            return;
        }

        var timeLeft = discountEndsAt - timeNow;

        // Shows seconds, adding minutes when minutes or hours are non-zero and hours when they are
        // non-zero; for example 1h 2m 5s shows as 01:02:05 and 1h 0m 5s as 01:00:05.
        discountClockText.text = timeLeft.Seconds.ToString("00");
        if (timeLeft.Minutes > 0 || timeLeft.Hours > 0)
            discountClockText.text = timeLeft.Minutes.ToString("00") + ":" + discountClockText.text;
        if (timeLeft.Hours > 0)
            discountClockText.text = timeLeft.Hours.ToString("00") + ":" + discountClockText.text;
        
    }

	public void UpdateCraftButton()
	{
        // Skipped while closed; Open calls this again after opening.
        if (!opened)
            return;

        var hasItems = Inventory.instance.HasItems(recipe.Items);
        craftButton.GetComponent<Button>().interactable = hasItems;
        // Without all ingredients, the craft button is disabled and drawn at half opacity.
        craftButton.GetComponent<CanvasGroup>().alpha = hasItems ? 1 : 0.5f;

        var discountAvaiable = CheckDiscountAvaible();
        discountBlock.gameObject.SetActive(discountAvaiable);
        // The discount block and the craft button are never shown together.
        craftButtonBlock.gameObject.SetActive(!discountAvaiable);

        // Prices are filled only when the discount block is shown.
        if (hasItems || !discountAvaiable)
            return;

        var oldCost = CalculateCurrentTotalCost();
        var newCost = CalculateCurrentDiscountedCost();

        foreach (var titleTxt in discountOldPriceTitle)
            titleTxt.text = Model.GetText("gui.old_price") + " " + Mathf.CeilToInt(oldCost);
        discountCostText.text = newCost.ToString();        
	}

    public override void Open() {
        base.Open();
        UpdateCraftButton();
    }

    public static void		ShowInterface(CraftEngine engine)
	{
		// Rebuilds only for a different engine; reopening the same engine keeps its list and its
		// selected recipe.
		if (CraftInterface.instance.engine != engine)
		{
			CraftInterface.instance.engine = engine;
			CraftInterface.instance.Start();
		}
		CraftInterface.instance.Open();
    }
}
