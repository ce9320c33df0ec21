/*
 * Craft window for one Lilobus box. It lists every decor whose box type matches the box, and for
 * the selected decor it shows the drops plus either the ingredients and craft time, a place
 * button, or a countdown with a speed-up price. ShowInterface opens the window, stores the box and
 * calls Start to rebuild the list. Start also subscribes to inventory changes so the craft button
 * follows the inventory, and Close drops those subscriptions. StartCraft, PlaceDecor and SpeedUp
 * update Storage and LilobusController and then close the window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LilobusCraftInterface : GameWindow<LilobusCraftInterface>
{
    public RectTransform recipesContainer;
    public RectTransform dropContainer;
    public RectTransform ingridientsContainer;
    public TextMeshProUGUI caption;
    public TextMeshProUGUI periodTitle;
    public TextMeshProUGUI decorDescription;
    public TextMeshProUGUI timeLeft;
    public TextMeshProUGUI priceSpeedup;
    public GameObject recipeButtonPrefab;
    public GameObject ingridientPrefab;
    public GameObject dropItemPrefab;
    public GameObject dropTimePrefab;
    public GameObject dropManaPrefab;
    public GameObject contentCraft;
    public GameObject contentPlace;
    public GameObject contentWait;
    public Button craftButton;
    public Button placeButton;
    /// <summary>
    /// The box the window was opened for. Start and every action read it, so ShowInterface must set
    /// it before Start runs.
    /// </summary>
    LilobusBox userBox;
    /// <summary>
    /// Decors matching the box type, in the same order as the recipe buttons.
    /// </summary>
    private List<LilobusDecor> decors;
    /// <summary>
    /// The currently selected decor, set by SetActiveRecipe.
    /// </summary>
    LilobusDecor decor;

    public static void ShowInterface(LilobusBox box)
    {
        LilobusCraftInterface.instance.Open();
        if (LilobusCraftInterface.instance.userBox != box)
        {
            LilobusCraftInterface.instance.userBox = box;
        }
        // Start is called directly so the list is rebuilt for this box on every show, not only on
        // Unity's first Start.
        LilobusCraftInterface.instance.Start();
    }

    public override int sortOrder
    {
        get { return 49; }
    }

    public LilobusBox UserBox
    {
        get
        {
            return userBox;
        }
    }

    public void Start()
    {
        for (var i = recipesContainer.childCount - 1; i >= 0; --i)
            Destroy(recipesContainer.GetChild(i).gameObject);

        DestroyOld();

        decors = Storage.lilobusDecors.Where(d => d.decorArtikul.box_type_id == userBox.boxArtikul.box_type_id).ToList();

        for (var i = 0; i < decors.Count; ++i)
        {
            var recipeButton = Instantiate(recipeButtonPrefab);

            recipeButton.GetComponent<RectTransform>().SetParent(recipesContainer, false);
            
            // OPENED decors show sprite2, and all other states show the first sprite.
            recipeButton.GetComponentInChildren<Image>().sprite = decors[i].state != LilobusDecorState.OPENED ? decors[i].decorArtikul.sprite : decors[i].decorArtikul.sprite2;
            recipeButton.GetComponentInChildren<Text>().text = decors[i].decorArtikul.OriginalName;
        }

        // The first recipe is selected by default, which requires at least one matching decor.
        SetActiveRecipe(0);
        recipesContainer.GetComponentInParent<GridScrollRect>().UpdatePosition(0);
        Inventory.instance.ItemAdded += OnInventoryChanged;
        Inventory.instance.ItemRemoved += OnInventoryChanged;
    }

    private void DestroyOld()
    {
        for (var i = ingridientsContainer.childCount - 1; i >= 0; --i)
            Destroy(ingridientsContainer.GetChild(i).gameObject);

        for (var i = dropContainer.childCount - 1; i >= 0; --i)
            Destroy(dropContainer.GetChild(i).gameObject);
    }

    public override void Close()
    {
        // Close reuses OnDestroy to remove the inventory handlers added by Start.
        OnDestroy();
        base.Close();
    }

    void OnDestroy()
    {
        if (Inventory.HasInstance)
        {
            Inventory.instance.ItemAdded -= OnInventoryChanged;
            Inventory.instance.ItemRemoved -= OnInventoryChanged;
        }
    }

    public void StartCraft()
    {
        // Only one decor may be crafting at a time across all boxes. Otherwise a message is shown
        // and nothing changes.
        if (Storage.lilobusDecors.Where(d => d.state == LilobusDecorState.CRAFTING).Count() > 0)
        {
            MessageWindow.instance.Show(Model.GetText("gui.crafting_in_progress"), null);
            return;
        }

        // A decor already standing on the box is first returned to the box, both in storage and in
        // the scene.
        if (userBox.decor_artikul_id != 0)
        {
            Storage.LilobusDecorPutToBox(userBox.boxArtikul);
            LilobusController.ReplaceDecorToBox(userBox.boxArtikul.InstanceUID);
        }

        Storage.LilobusDecorCraftStart(userBox.boxArtikul, decor.decorArtikul);
        foreach (var item in decor.decorArtikul.Items)
        {
            // The local ingredient removal is tagged with the recipe name, with the craft time as
            // the length subject.
            Inventory.instance.RemoveItem<CraftTraffic>(item.gameItem, item.count, false).WithSpecificSource(decor.decorArtikul.StatisticName).WithCustomSubject("length").WithSpecificSubject(decor.decorArtikul.craft_time.ToString());
        }

        // Starts loading the decor's model bundle ahead of use. The returned operation is not kept
        // here.
        AssetBundles.AssetBundleManager.LoadAssetAsync(decor.decorArtikul.model_bundle, decor.decorArtikul.model_name, typeof(GameObject));

        Close();
    }

    public void PlaceDecor()
    {
        // Placing the decor that is already on the box changes nothing, but the window still
        // closes.
        if (userBox.decor_artikul_id != decor.decor_artikul_id)
        {
            // If another decor is on the box, it goes back to the box before the new one is
            // placed. Otherwise the box itself is swapped for the decor.
            if (userBox.decor_artikul_id != 0)
            {
                Storage.LilobusDecorPutToBox(userBox.boxArtikul);
                Storage.LilobusDecorPutToScene(userBox.boxArtikul, decor.decorArtikul);
                LilobusController.ReplaceDecorToDecor(userBox.boxArtikul.InstanceUID);
            }
            else
            {
                Storage.LilobusDecorPutToScene(userBox.boxArtikul, decor.decorArtikul);
                LilobusController.ReplaceBoxToDecor(userBox.boxArtikul.InstanceUID);
            }
        }

        Close();
    }

    public IEnumerator OnInventoryChanged(InventoryChangedEventArgs args)
    {
        // Any inventory add or remove may change whether the ingredients are sufficient.
        UpdateCraftButton();
        yield break;
    }

    public void SetActiveRecipe(int index)
    {
        SetActiveRecipe(decors[index]);
    }

    public void SetActiveRecipe(LilobusDecor targetDecor)
    {
        // The previous ingredient and drop rows are cleared so that switching recipes does not
        // stack them.
        DestroyOld();

        decor = targetDecor;

        // The drop time is the decor's collect_time, not its craft_time.
        var decorTime = Model.TimeToString(decor.decorArtikul.collect_time, TimeFormat.TIME_HHh_MMm_SSs);
        var dropTime = Instantiate(dropTimePrefab);
        dropTime.transform.SetParent(dropContainer, false);
        var timeTMP = dropTime.GetComponentInChildren<TextMeshProUGUI>();
        timeTMP.text = decorTime;

        // Mana is the first bonus item whose id matches the mana server id. Without one, the label
        // shows 0.
        var bonusMana = decor.decorArtikul.bonusArtikul.Items.Where(i => i.artikul_id == Model.ServerID(Model.MANA_UID)).FirstOrNull();
        var dropMana = Instantiate(dropManaPrefab);
        dropMana.transform.SetParent(dropContainer, false);
        var manaTMP = dropMana.GetComponentInChildren<TextMeshProUGUI>();
        manaTMP.text = string.Empty + (bonusMana == null ? 0 : bonusMana.quantity);

        caption.text = decor.decorArtikul.OriginalName;

        if (decor.state == LilobusDecorState.OPENED)
        {
            contentCraft.SetActive(true);
            contentPlace.SetActive(false);
            contentWait.SetActive(false);

            foreach (var craftItem in decor.decorArtikul.Items)
            {
                var ingridient = Instantiate(ingridientPrefab);
                ingridient.transform.SetParent(ingridientsContainer, false);

                var ingrInterface = ingridient.GetComponent<IngridientInterface>();
                // Each ingredient row is given its item here, before its own Start reads it.
                ingrInterface.ingridient = craftItem;
            }

            // Builds the craft-time label: whole days, then the hours left, e.g. 90000 s gives 1 day
            // 1 hour 0 minutes.
            var period = System.TimeSpan.FromSeconds(decor.decorArtikul.craft_time);

            // Minutes are shown whenever hours are, even at zero, and seconds only when non-zero.
            // For example, 86700 s gives 1 day 5 minutes, 45 s gives 45 seconds, and exactly 0 s
            // gives 0 seconds.
            var periodString = string.Empty;
            if (period.TotalDays >= 1)
                periodString += period.Days.ToString() + Model.GetText("gui.day");

            if (period.Hours > 0)
                periodString += period.Hours.ToString() + Model.GetText("gui.hour");

            if (period.Hours > 0 || period.Minutes > 0)
                periodString += period.Minutes.ToString() + Model.GetText("gui.minute");

            if (period.Seconds > 0)
                periodString += period.Seconds.ToString() + Model.GetText("gui.second");

            if (period.TotalSeconds == 0)
                periodString += "0" + Model.GetText("gui.second");

            periodTitle.text = Model.GetText("gui.craft_time").Replace("#time", periodString);
        }
        else
        {
            contentCraft.SetActive(false);
            // Outside OPENED, the place section appears for CRAFTED and the wait section for
            // CRAFTING.
            contentPlace.SetActive(decor.state == LilobusDecorState.CRAFTED);
            contentWait.SetActive(decor.state == LilobusDecorState.CRAFTING);
            decorDescription.text = Model.GetText(decor.decorArtikul.description);
        }

        // Item drops are listed only with the craft or place section. Mana is skipped because it
        // already has its own row.
        if (contentCraft.activeInHierarchy || contentPlace.activeInHierarchy)
        {
            foreach (var item in decor.decorArtikul.bonusArtikul.Items)
            {
                if (item.type == BonusArtikulItemType.ITEM && item.artikul_id != Model.ServerID(Model.MANA_UID))
                {
                    Model.Get<GameItem>(item.artikul_id);
                    var dropItem = Instantiate(dropItemPrefab);
                    dropItem.transform.SetParent(dropContainer, false);
                    dropItem.GetComponent<LilobusDecorDropItem>().UpdateItem(item);
                }
            }
        }

        UpdateCraftButton();
    }

    public void Update()
    {
        if (contentWait.activeInHierarchy)
        {
            // The countdown and price follow end_time minus Storage.timeNow and are recomputed
            // each frame while waiting. The price is shown with no decimals.
            timeLeft.text = Model.GetText("gui.craft_time").Replace("#time", Model.TimeToString(decor.end_time - Storage.timeNow, TimeFormat.TIME_HHh_MMm_SSs));
            priceSpeedup.text = Model.SpeedUpPrice((float)(decor.end_time - Storage.timeNow)).ToString("F0");
        }
    }

    public void UpdateCraftButton()
    {
        bool isOK = Inventory.instance.HasItems(decor.decorArtikul.Items);
        craftButton.GetComponent<Button>().interactable = isOK;
        // A disabled craft button is also dimmed to half alpha.
        craftButton.GetComponent<CanvasGroup>().alpha = isOK ? 1f : 0.5f;
    }

    public void SpeedUp()
    {
        var price = Model.SpeedUpPrice((float)(decor.end_time - Storage.timeNow));

        // Pays only when the money count covers the price; otherwise BankNetworkChecker starts
        // instead. The window closes either way.
        if (Inventory.instance.GetItem(Model.MONEY_UID).count >= price)
        {
            Storage.LilobusDecorCraftSpeedUp(decor.decorArtikul);
            LilobusController.OnSpeedUp();
        }
        else
        {
            BankNetworkChecker.Start();
        }

        Close();
    }
}
