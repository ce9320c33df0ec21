using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EconomyTests
{
	const uint Wood = 10, Stone = 11, Plank = 12, Key = 14;
	const string WorkbenchInfo = "B66E69D0-5D5D-59AD-AC9C-60742360E85E", Lantern = "740DC4BF-7D54-5EB8-AD52-C0908928AEEF";

	static Boot Booted()
	{
		var boot = Boot.Booted(() => GameInterface.instance.money.GetComponentInChildren<ProgressBarItemMoney>() != null);
		boot.Run(() => Inventory.instance.GetItem(Model.MONEY_UID).count > 0);
		return boot;
	}

	static int Held(string uid) { return Inventory.instance.GetItem(uid).count; }

	static int Stored(string uid)
	{
		var item = Storage.GetItems().Find(i => i.gameItemUID == uid);
		return item == null ? 0 : item.count;
	}

	static void Click(GameObject button) { UnityEngine.EventSystems.PointerInput.Click(button); }

	static void Give(uint id, int count) { Inventory.instance.AddItem<GrindTraffic>(Model.Get<GameItem>(id), count); }

	static void Take(string uid, int count) { Inventory.instance.RemoveItem<UntrackableTraffic>(Model.Get<GameItem>(uid), count); }

	/// <summary>
	/// A workbench a scene would hold, placed by the test.
	/// </summary>
	static CraftEngine Workbench()
	{
		var go = new GameObject("workbench");
		go.AddComponent<Reference>().InstanceUID = "workbench";
		var engine = go.AddComponent<CraftEngine>();
		engine.craftMachineUid = WorkbenchInfo;
		engine.visibleRecipes = 3;
		Engine.Step(0);
		return engine;
	}

	static string Bar<T>(RectTransform slot) where T : ProgressBarItem { return slot.GetComponentInChildren<T>().text.text; }

	/// <summary>
	/// J21, J24: an added or removed item moves the stored count and the HUD bar in the same frame;
	/// the mana cap holds mana under it.
	/// </summary>
	[Fact]
	public void InventoryChangesMoveStoredCountsAndHudBars()
	{
		using (var boot = Booted()) {
			var hud = GameInterface.instance;
			var wood = Model.Get<GameItem>(Wood);
			Inventory.instance.AddItem<GrindTraffic>(wood, 3);
			Assert.True(Inventory.instance.HasItem(wood, 3) && !Inventory.instance.HasItem(wood, 4));
			Assert.Equal(3, Stored(wood.InstanceUID));
			Inventory.instance.RemoveItem<CraftTraffic>(wood, 5);
			Assert.False(Inventory.instance.HasItem(wood));
			Assert.Equal(0, Stored(wood.InstanceUID));

			int money = Held(Model.MONEY_UID);
			Inventory.instance.AddItem<GrindTraffic>(Model.MONEY_UID, 7);
			Engine.Step(0);
			Assert.Equal((money + 7).ToString(), Bar<ProgressBarItemMoney>(hud.money));
			Assert.Equal(money + 7, Stored(Model.MONEY_UID));
			Inventory.instance.RemoveItem<BoostTraffic>(Model.Get<GameItem>(Model.MONEY_UID), 2);
			Engine.Step(0);
			Assert.Equal((money + 5).ToString(), Bar<ProgressBarItemMoney>(hud.money));

			Inventory.instance.RemoveItem<UntrackableTraffic>(Model.Get<GameItem>(Model.ENERGY_UID), 1);
			Engine.Step(0);
			Assert.Equal((Held(Model.ENERGYMAX_UID) - 1).ToString(), Bar<ProgressBarItemEnergy>(hud.energy));
			Inventory.instance.AddItem<GrindTraffic>(Model.EXP_UID, Model.levels[1].exp);
			Engine.Step(0);
			Assert.Equal("2", hud.experience.GetComponentInChildren<ProgressBarItemExp>().levelTitle.text);

			Inventory.instance.AddItem<GrindTraffic>(Model.MANA_CAP_UID, 5);
			Inventory.instance.AddItem<GrindTraffic>(Model.MANA_UID, 8);
			Assert.Equal(5, Held(Model.MANA_UID));
			Assert.Equal(5, Stored(Model.MANA_UID));
		}
	}

	/// <summary>
	/// J22, J52: the HUD panel lists the quest items held; the menu's Resources button opens the
	/// grind window listing the ITEM-type items with their counts, its grid cells sized to fit
	/// four columns and their gaps; a grid of fixed rows fits its rows and gaps the same way.
	/// </summary>
	[Fact]
	public void InventoryViewsListWhatThePlayerHolds()
	{
		using (var boot = Booted()) {
			Inventory.instance.AddItem<GrindTraffic>(Model.Get<GameItem>(Key));
			Inventory.instance.AddItem<GrindTraffic>(Model.Get<GameItem>(Wood), 4);
			Engine.Step(0);
			var panel = GameInterface.instance.questInventory.GetComponentInChildren<InventoryInterface>();
			var row = Assert.Single(panel.content.GetComponentsInChildren<CountedItemInterface>());
			Assert.Equal(Model.Get<GameItem>(Key).OriginalName, row.caption.text);

			Click(GameObject.Find("GameInterface(Clone)/Main/Menu/MainMenuButton(Clone)/Resources"));
			Assert.True(GrindWindow.instance.isOpened);
			row = Assert.Single(GrindWindow.instance.container.GetComponentsInChildren<CountedItemInterface>());
			Engine.Step(0);
			Assert.Equal("4", row.count.text);
			Assert.Equal((600 - 3 * 10) / 4f, GrindWindow.instance.container.GetComponent<UnityEngine.UI.GridLayoutGroup>().cellSize.x);

			var strip = new GameObject("strip");
			strip.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 300);
			var rows = strip.AddComponent<UnityEngine.UI.GridLayoutGroup>();
			rows.constraint = UnityEngine.UI.GridLayoutGroup.Constraint.FixedRowCount;
			rows.constraintCount = 3;
			rows.spacing = new Vector2(0, 15);
			strip.AddComponent<GridSizeFilter>();
			Engine.Step(0);
			Assert.Equal((300 - 2 * 15) / 3f, rows.cellSize.y);
		}
	}

	/// <summary>
	/// J23: a gained item flies from its source to the tagged HUD bar; the bar shows the new count
	/// when the flight lands, and the flight is gone.
	/// </summary>
	[Fact]
	public void GainedItemFliesToTheHudBeforeTheBarCounts()
	{
		using (var boot = Booted()) {
			int money = Held(Model.MONEY_UID);
			var gain = CountedItem.CreateInstance(Model.MONEY_UID, 5);
			var flight = UIAnimation.AnimateItemAppearance(gain, PlayerController.instance.gameObject);
			Inventory.instance.AddItem<GrindTraffic>(gain, true, flight);
			var shown = GameInterface.instance.animations.GetComponentInChildren<UIAnimation>();
			Assert.Same(flight, shown);
			Engine.Step(0.5f);
			Assert.Equal(money.ToString(), Bar<ProgressBarItemMoney>(GameInterface.instance.money));
			Assert.True(boot.Run(() => Bar<ProgressBarItemMoney>(GameInterface.instance.money) == (money + 5).ToString()));
			Engine.Step(0);
			Assert.Null(GameInterface.instance.animations.GetComponentInChildren<UIAnimation>());
		}
	}

	/// <summary>
	/// J25: spent energy comes back one unit each ENERGY_RECOVER_TIME / max seconds, stored too;
	/// at zero the energy bar counts down to the next unit.
	/// </summary>
	[Fact]
	public void EnergyComesBackOneUnitEachRecoverStep()
	{
		using (var boot = Booted()) {
			int max = Held(Model.ENERGYMAX_UID);
			float step = (float)Model.SC_ENERGY_RECOVER_TIME / max;
			Inventory.instance.RemoveItem<UntrackableTraffic>(Model.Get<GameItem>(Model.ENERGY_UID), max);
			Engine.Step(1);
			Assert.Equal("0:" + (step - 2).ToString("00"), Bar<ProgressBarItemEnergy>(GameInterface.instance.energy));
			Engine.Step(step - 2);
			Assert.Equal(0, Held(Model.ENERGY_UID));
			Engine.Step(2);
			Assert.Equal(1, Held(Model.ENERGY_UID));
			Engine.Step(step);
			Assert.Equal(2, Held(Model.ENERGY_UID));
			Assert.Equal(2, Stored(Model.ENERGY_UID));
		}
	}

	/// <summary>
	/// J26: the buy-energy window's Buy refills energy for ENERGY_PRICE crystals; at full energy
	/// it only closes; with fewer crystals it opens the bank and buys nothing.
	/// </summary>
	[Fact]
	public void BuyEnergySpendsThePriceOrOpensTheBank()
	{
		using (var boot = Booted()) {
			int money = Held(Model.MONEY_UID), max = Held(Model.ENERGYMAX_UID);
			var energy = Model.Get<GameItem>(Model.ENERGY_UID);
			BuyEnergyInterface.instance.Open();
			Engine.Step(0);
			Assert.Equal(Model.SC_ENERGY_PRICE.ToString(), BuyEnergyInterface.instance.buyEnergyPrice.text);
			Click(BuyEnergyInterface.instance.buttonBuyForCrystals.gameObject);
			Assert.False(BuyEnergyInterface.instance.isOpened);
			Assert.Equal(money, Stored(Model.MONEY_UID));

			Inventory.instance.RemoveItem<UntrackableTraffic>(energy, 4);
			Engine.Step(1.5f);
			BuyEnergyInterface.instance.Open();
			Click(BuyEnergyInterface.instance.buttonBuyForCrystals.gameObject);
			Assert.Equal(max, Held(Model.ENERGY_UID));
			Assert.Equal(money - Model.SC_ENERGY_PRICE, Held(Model.MONEY_UID));
			Assert.Equal(money - Model.SC_ENERGY_PRICE, Stored(Model.MONEY_UID));
			Assert.False(BuyEnergyInterface.instance.isOpened);

			Inventory.instance.RemoveItem<UntrackableTraffic>(Model.Get<GameItem>(Model.MONEY_UID), Held(Model.MONEY_UID) - Model.SC_ENERGY_PRICE + 1);
			Inventory.instance.RemoveItem<UntrackableTraffic>(energy, 4);
			Engine.Step(1.5f);
			BuyEnergyInterface.instance.Open();
			Click(BuyEnergyInterface.instance.buttonBuyForCrystals.gameObject);
			Assert.True(BankWindow.instance.isOpened);
			Assert.Equal(max - 4, Held(Model.ENERGY_UID));
			Assert.Equal(Model.SC_ENERGY_PRICE - 1, Stored(Model.MONEY_UID));
		}
	}

	/// <summary>
	/// J27: exp passing a level threshold grants that level's bonus (crystals, energy max, which
	/// refills energy, a decor) and opens the level-up window listing it.
	/// </summary>
	[Fact]
	public void PassingAnExpThresholdGivesTheLevelBonus()
	{
		using (var boot = Booted()) {
			int money = Held(Model.MONEY_UID), max = Held(Model.ENERGYMAX_UID);
			Inventory.instance.AddItem<GrindTraffic>(Model.EXP_UID, 1);
			Engine.Step(0);
			Assert.False(LevelUpInterface.HasInstance && LevelUpInterface.instance.isOpened);
			Inventory.instance.AddItem<GrindTraffic>(Model.EXP_UID, Model.levels[1].exp);
			Engine.Step(0);
			Assert.True(LevelUpInterface.instance.isOpened);
			Assert.Equal("2", LevelUpInterface.instance.txtLevel.text);
			Assert.Equal(3, LevelUpInterface.instance.items.GetComponentsInChildren<CountedItemInterface>().Length);
			Assert.Equal(money + 5, Held(Model.MONEY_UID));
			Assert.Equal(money + 5, Stored(Model.MONEY_UID));
			Assert.Equal(max + 2, Held(Model.ENERGYMAX_UID));
			Engine.Step(0);
			Assert.Equal(max + 2, Held(Model.ENERGY_UID));
		}
	}

	/// <summary>
	/// J27: a new player's first exp levels up at once when it reaches the next threshold.
	/// </summary>
	[Fact]
	public void FirstExpPastAThresholdGivesTheLevelBonus()
	{
		using (var boot = Booted()) {
			Inventory.instance.AddItem<GrindTraffic>(Model.EXP_UID, Model.levels[1].exp);
			Engine.Step(0);
			Assert.True(LevelUpInterface.HasInstance && LevelUpInterface.instance.isOpened);
		}
	}

	/// <summary>
	/// J30: a tap on a crafting machine opens the speed-up; Boost pays Model.SpeedUpPrice of the
	/// time left and ends the timer; with fewer crystals the bank opens and the timer runs on.
	/// </summary>
	[Fact]
	public void SpeedUpPaysItsPriceAndEndsTheTimer()
	{
		using (var boot = Booted()) {
			var engine = Workbench();
			Give(Wood, 2);
			Give(Stone, 1);
			var progress = engine.BeginWork(engine.recipes[0]);
			int money = Held(Model.MONEY_UID);
			Take(Model.MONEY_UID, money);
			engine.HandleInteraction(engine.GetComponent<InteractiveObject>());
			Engine.Step(0);
			int price = Model.SpeedUpPrice(progress.remainingTime);
			Assert.True(price > 0);
			Assert.Equal(price.ToString(), BoostInterface.instance.costTitle.text);
			Click(BoostInterface.instance.btnBoost);
			Assert.True(BankWindow.instance.isOpened);
			Assert.True(progress.remainingTime > 1);

			Inventory.instance.AddItem<GrindTraffic>(Model.MONEY_UID, money);
			engine.HandleInteraction(engine.GetComponent<InteractiveObject>());
			Engine.Step(1.5f);
			Click(BoostInterface.instance.btnBoost);
			Assert.Equal(money - price, Held(Model.MONEY_UID));
			Assert.Equal(money - price, Stored(Model.MONEY_UID));
			Assert.InRange(progress.remainingTime, 0, 0.5f);
			Assert.True(Storage.GetCraftProgress("workbench").remainingTime < 1);
			Assert.False(BoostInterface.instance.isOpened);
		}
	}

	/// <summary>
	/// J31: in the craft window the timed discount buys all missing ingredients for the discounted
	/// sum; an ingredient's Buy pays the cost of what is missing; short of crystals, Buy opens the
	/// bank and buys nothing.
	/// </summary>
	[Fact]
	public void BuyingIngredientsSpendsWhatThePricesSay()
	{
		using (var boot = Booted()) {
			var engine = Workbench();
			int money = Held(Model.MONEY_UID);
			CraftInterface.ShowInterface(engine);
			Engine.Step(0);
			var window = CraftInterface.instance;
			Assert.True(window.discountBlock.gameObject.activeSelf);
			Assert.Equal("5", window.discountCostText.text);
			Click(window.discountButton.gameObject);
			Assert.Equal(money - 5, Held(Model.MONEY_UID));
			Assert.Equal(money - 5, Stored(Model.MONEY_UID));
			Assert.Equal(2, Held(Model.Get<GameItem>(Wood).InstanceUID));
			Assert.Equal(1, Held(Model.Get<GameItem>(Stone).InstanceUID));
			Assert.True(window.craftButton.interactable);

			window.SetActiveRecipe(1);
			Engine.Step(0);
			var rows = window.ingridientsContainer.GetComponentsInChildren<IngridientInterface>().ToDictionary(r => Model.ServerID(r.ingridient.gameItemUID));
			Click(rows[Plank].buy.gameObject);
			Assert.Equal(1, Held(Model.Get<GameItem>(Plank).InstanceUID));
			Assert.Equal(money - 5 - 6, Held(Model.MONEY_UID));
			Assert.Equal(money - 5 - 6, Stored(Model.MONEY_UID));
			Assert.Equal(1, Stored(Model.Get<GameItem>(Plank).InstanceUID));
			Take(Model.MONEY_UID, Held(Model.MONEY_UID) - 2);
			Click(rows[Stone].buy.gameObject);
			Assert.True(BankWindow.instance.isOpened);
			Assert.False(window.isOpened);
			Assert.Equal(1, Held(Model.Get<GameItem>(Stone).InstanceUID));
			Assert.Equal(2, Held(Model.MONEY_UID));
		}
	}

	/// <summary>
	/// J31: a price holding separate entries of a non-stackable item gives up a count or another
	/// price's entries once, not from each entry.
	/// </summary>
	[Fact]
	public void PriceEntriesOfOneItemGiveUpACountOnce()
	{
		using (var boot = Booted()) {
			Price twice = ScriptableObject.CreateInstance<Price>(), pair = ScriptableObject.CreateInstance<Price>();
			twice.AddNewItem(Lantern, 2);
			twice.AddNewItem(Lantern, 2);
			pair.AddNewItem(Lantern, 1);
			pair.AddNewItem(Lantern, 1);
			Assert.Equal("3", (twice - CountedItem.CreateInstance(Lantern, 1)).ToString());
			Assert.Equal("2", (twice - pair).ToString());
		}
	}

	/// <summary>
	/// J31: a dotted discount from the server prices the same on a machine whose decimal mark is
	/// a comma.
	/// </summary>
	[Fact]
	public void DottedDiscountPricesTheSameWithACommaDecimalMark()
	{
		using (var boot = Booted()) {
			var culture = System.Globalization.CultureInfo.CurrentCulture;
			Model.server_consts["CRAFT_DISCOUNT_VALUE"] = "30.0";
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ru-RU");
			try {
				CraftInterface.ShowInterface(Workbench());
				Engine.Step(0);
				Assert.Equal("5", CraftInterface.instance.discountCostText.text);
			} finally {
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
		}
	}

	/// <summary>
	/// J33: the money bar's plus opens the bank with the products of the payment constants; a lot
	/// answered unpaid grants nothing; once the store pays, SROBuy goes to the server and the
	/// product's crystals arrive.
	/// </summary>
	[Fact]
	public void BankSellsTheProductsOfThePaymentConstants()
	{
		using (var boot = Booted()) {
			int money = Held(Model.MONEY_UID);
			Click(GameObject.Find("GameInterface(Clone)/Main/Money/MoneyBar(Clone)/Plus"));
			Engine.Step(0);
			var bank = BankWindow.instance.transform;
			Assert.False(bank.Find("Panel_1").gameObject.activeSelf);
			Assert.Equal("crystals_big", bank.Find("Panel_2/crystal_lot_1/PackName").GetComponent<TMPro.TextMeshProUGUI>().text);
			Assert.Equal("200", bank.Find("Panel_2/crystal_lot_1/PackSizeContainer/PackSize").GetComponent<TMPro.TextMeshProUGUI>().text);
			Click(bank.Find("Panel_2/crystal_lot_1").gameObject);
			Assert.True(boot.Run(() => Storage.isIdle));
			Assert.Equal(money, Held(Model.MONEY_UID));
			Assert.False(BankWindow.instance.isOpened);

			UnityEngine.Purchasing.UnityPurchasing.testPurchasesPaid = true;
			try {
				GameInterface.instance.OpenBank();
				Click(bank.Find("Panel_2/crystal_lot_1").gameObject);
				Assert.True(boot.Run(() => Held(Model.MONEY_UID) == money + 200));
				Assert.Equal(money + 200, Stored(Model.MONEY_UID));
			} finally {
				UnityEngine.Purchasing.UnityPurchasing.testPurchasesPaid = false;
			}
		}
	}

	/// <summary>
	/// J20, J35: a tap on an energy-cost object runs its state's UseEnergy, GiveItem, RemoveItem
	/// and GiveBonus actions; at zero energy the tap is refused and the buy-energy window opens.
	/// </summary>
	[Fact]
	public void EnergyCostInteractionRunsScriptRewardsAndRefusesAtZero()
	{
		using (var boot = Booted()) {
			string wood = Model.Get<GameItem>(Wood).InstanceUID, stone = Model.Get<GameItem>(Stone).InstanceUID;
			var well = new GameObject("well");
			well.transform.position = PlayerController.instance.transform.position + new Vector3(6, 0, 0);
			well.AddComponent<Reference>().InstanceUID = "well";
			well.AddComponent<InteractiveObject>();
			File.WriteAllText(Path.Combine(boot.Home, "well"), "{\"g\":{\"$type\":\"StateMachine.StateMachine\",\"states\":[" +
				"{\"$type\":\"StateMachine.State\",\"id\":\"idle\",\"isDefaultState\":true,\"transitions\":[{\"to\":\"work\",\"conditions\":[{\"$type\":\"StateMachine.Condition.SimpleInteraction\",\"requireEnergy\":true}]}]}," +
				"{\"$type\":\"StateMachine.State\",\"id\":\"work\",\"transitions\":[{\"to\":\"idle\",\"conditions\":[]}],\"actions\":[{\"$type\":\"StateMachine.Action.UseEnergy\"}," +
				"{\"$type\":\"StateMachine.Action.GiveItem\",\"item\":{\"value\":\"" + wood + "\"}},{\"$type\":\"StateMachine.Action.RemoveItem\",\"item\":{\"value\":\"" + stone + "\"}}," +
				"{\"$type\":\"StateMachine.Action.GiveBonus\",\"bonus\":{\"value\":\"14776721-B781-54DB-9B3B-F004715BBDC5\"}}]}]}}");
			well.AddComponent<LogicBehaviour>().stateMachine = AssetBundle.LoadFromFile(Path.Combine(boot.Home, "well")).LoadAsset<StateMachine.StateMachine>("g");
			Take(Model.ENERGY_UID, Held(Model.ENERGYMAX_UID) - 1);
			Give(Stone, 1);
			int exp = Held(Model.EXP_UID);
			Assert.True(boot.Run(() => well.GetComponent<InteractiveObject>().hasHandler));

			Click(well);
			Assert.True(boot.Run(() => Held(wood) == 1), "the tap did not run the actions");
			Assert.Equal(0, Held(Model.ENERGY_UID));
			Assert.Equal(0, Held(stone));
			Assert.Equal(1, Held(Model.Get<GameItem>(Plank).InstanceUID));
			Assert.Equal(exp + 5, Held(Model.EXP_UID));
			Assert.Equal(0, Stored(Model.ENERGY_UID));
			Assert.Equal(1, Stored(wood));

			Assert.True(boot.Run(() => well.GetComponent<LogicBehaviour>().currentState.id == "idle"));
			Click(well);
			Assert.True(boot.Run(() => BuyEnergyInterface.HasInstance && BuyEnergyInterface.instance.isOpened), "no buy-energy window");
			Engine.Step(1);
			Assert.Equal("idle", well.GetComponent<LogicBehaviour>().currentState.id);
			Assert.Equal(1, Held(wood));
		}
	}

	/// <summary>
	/// J52: windows stack under the HUD's window layer by their sort order, whatever order they
	/// come in; while one is open the HUD hides behind the tap catcher, and a tap there closes them.
	/// </summary>
	[Fact]
	public void WindowsStackBySortOrderAndATapOutsideClosesThem()
	{
		using (var boot = Booted()) {
			GrindWindow.instance.Open();
			BankWindow.instance.Open();
			var craft = CraftInterface.instance;
			var order = GameInterface.instance.windows.Cast<Transform>().Select(t => ((IPriorityWindow)t.GetComponent(typeof(IPriorityWindow))).sortOrder).ToList();
			Assert.Equal(new[] { 49, 50, 50, 51 }, order);
			Assert.Equal(0, craft.transform.GetSiblingIndex());
			Assert.Equal(3, GrindWindow.instance.transform.GetSiblingIndex());
			Assert.False(GameInterface.instance.visible);
			Assert.True(GameInterface.instance.dummySpace.gameObject.activeInHierarchy);

			Click(GameInterface.instance.dummySpace.gameObject);
			Assert.False(BankWindow.instance.isOpened || GrindWindow.instance.isOpened);
			Assert.True(GameInterface.instance.visible);
			Assert.False(GameInterface.instance.dummySpace.gameObject.activeInHierarchy);
			Engine.Step(1.5f);
			Assert.False(BankWindow.instance.gameObject.activeSelf);
		}
	}

	/// <summary>
	/// J52: the craft window's page arrows scroll the recipe list; the recipe reached becomes the
	/// window's recipe and the page dot moves onto its slot.
	/// </summary>
	[Fact]
	public void RecipePagesScrollToTheChosenRecipe()
	{
		using (var boot = Booted()) {
			var engine = Workbench();
			CraftInterface.ShowInterface(engine);
			var pages = CraftInterface.instance.GetComponentInChildren<ScrollIndicator>();
			Engine.Step(0);
			Click(pages.arrowNext.gameObject);
			Assert.True(boot.Run(() => CraftInterface.instance.recipe == engine.recipes[1]), "the list did not reach the next recipe");
			Assert.Equal(pages.emptySlots.GetChild(1).position, pages.currentPoint.position);
			Assert.False(pages.arrowNext.gameObject.activeSelf);
			Click(pages.arrowPrev.gameObject);
			Assert.True(boot.Run(() => CraftInterface.instance.recipe == engine.recipes[0]));
			Assert.Equal(pages.emptySlots.GetChild(0).position, pages.currentPoint.position);
			Assert.True(pages.arrowNext.gameObject.activeSelf);
		}
	}

	/// <summary>
	/// J52: a fast flick forward on a vertical grid list (content rising) steps on to the next cell.
	/// </summary>
	[Fact]
	public void FlickOnAVerticalGridListStepsForward()
	{
		using (var boot = Booted()) {
			var list = new GameObject("list");
			list.AddComponent<RectTransform>();
			var content = new GameObject("content").AddComponent<RectTransform>();
			content.SetParent(list.transform, false);
			content.gameObject.AddComponent<UnityEngine.UI.GridLayoutGroup>().constraint = UnityEngine.UI.GridLayoutGroup.Constraint.FixedColumnCount;
			for (int i = 0; i < 3; i++)
				new GameObject("cell").AddComponent<RectTransform>().SetParent(content, false);
			list.AddComponent<UnityEngine.UI.ScrollRect>().content = content;
			var scroll = list.AddComponent<GridScrollRect>();
			int selected = -1;
			scroll.SelectElement.AddListener(i => selected = i);
			Assert.True(boot.Run(() => selected == 0));
			selected = -1;
			scroll.OnDragStart();
			content.localPosition += new Vector3(0, 40, 0);
			scroll.OnDrag();
			scroll.OnDragStop();
			Assert.True(boot.Run(() => selected >= 0));
			Assert.Equal(1, selected);
		}
	}
}
