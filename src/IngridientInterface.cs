/*
 * Row showing one recipe ingredient: how many the inventory holds against how many are needed,
 * with buy, ask and ok markers. Start names and fills the row and subscribes to inventory add and
 * remove events, and OnInventoryChanged redraws only when the changed item is this ingredient. Buy
 * pays for the shortfall, adds it to the inventory, removes the paid cost and redraws. OnDestroy
 * unsubscribes.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IngridientInterface : MonoBehaviour
{
    /// <summary>
    /// Must be set by whoever instantiates the row before the row's Start runs, since Start reads
    /// it at once.
    /// </summary>
    [NonSerialized]
    public CountedItem ingridient;
    public Transform buy;
    public Transform ask;
    public Transform ok;
    public Image ingridientBackground;
    public Sprite avaibleBackground;
    public Sprite unavaibleBackground;
    public TextMeshProUGUI text;
    public TextMeshProUGUI buyText;
    public Image image;
    public bool changeTextColor = true;

    void Start()
    {
        name = ingridient.gameItem.OriginalName + "Ingridient";
        image.sprite = ingridient.gameItem.sprite;
        // All three markers start hidden, and UpdateText decides which ones to show.
        buy.gameObject.SetActive(false);
        ask.gameObject.SetActive(false);
        ok.gameObject.SetActive(false);

        Inventory.instance.ItemAdded += OnInventoryChanged;
        Inventory.instance.ItemRemoved += OnInventoryChanged;

        UpdateText();
    }

    void OnDestroy()
    {
        // Unsubscribes only while the inventory singleton still exists.
        if (Inventory.HasInstance)
        {
            Inventory.instance.ItemAdded -= OnInventoryChanged;
            Inventory.instance.ItemRemoved -= OnInventoryChanged;
        }
    }

    public IEnumerator OnInventoryChanged(InventoryChangedEventArgs args)
    {
        if (ingridient.gameItem == args.item.gameItem)
        {
            UpdateText();
        }

        yield break;
    }

    public void UpdateText()
    {
        var isEnough = Inventory.instance.HasItem(ingridient);

        // The text reads held/needed, e.g. 2/5.
        text.text = Inventory.instance.GetItem(ingridient.gameItemUID).count + "/" + ingridient.count.ToString();
        ingridientBackground.sprite = isEnough ? avaibleBackground : unavaibleBackground;

        if (changeTextColor)
        {
            text.color = isEnough ? Color.green : Color.red;
        }

        // When the row is short, buy and ask appear according to the item's purchasable and
        // askable flags, and they are hidden again only once the need is met.
        if (isEnough)
        {
            buy.gameObject.SetActive(false);
            ask.gameObject.SetActive(false);
            ok.gameObject.SetActive(true);
        }
        else
        {
            if (ingridient.gameItem.purchasable)
            {
                buy.gameObject.SetActive(true);
            }

            if (ingridient.gameItem.askable)
            {
                ask.gameObject.SetActive(true);
            }

            ok.gameObject.SetActive(false);

            if (buy.gameObject.activeInHierarchy)
            {
                // The shown price is the cost of ingridient minus the held stack.
                buyText.text = (ingridient - Inventory.instance.GetItem(ingridient.gameItemUID)).cost.ToString();
            }
        }
    }

    public void Update()
    {
        // Keeps the price label refreshed every frame while the row is short and the buy marker is
        // visible.
        if (!Inventory.instance.HasItem(ingridient) && buy.gameObject.activeInHierarchy)
        {
            buyText.text = (ingridient - Inventory.instance.GetItem(ingridient.gameItemUID)).cost.ToString();
        }
    }

    public void Ask()
    {
        // Asking needs the item's fbObject name. When it is present, a request for one unit is
        // sent through Storage with no callback.
        if (!string.IsNullOrEmpty(ingridient.gameItem.fbObject))
        {
            Storage.DoRequest(new SRSRequestItem(RequestType.Ask, ingridient.gameItemUID, 1), null);
        }
        else
        {
            Debug.LogWarning(ingridient.gameItem.OriginalName + " does not contain social name!");
        }
    }

    public void Buy()
    {
        var item = Inventory.instance.GetItem(ingridient.gameItemUID);

        // There is nothing to buy when the held count already covers the need.
        if (item.count >= ingridient.count)
            return;

        var c = (ingridient - item).cost;

        // If the inventory cannot pay, the bank window opens and the craft interface closes
        // instead.
        if (!Inventory.instance.HasItems(c.items))
        {
            BankWindow.instance.Open();
            CraftInterface.instance.Close();

            return;
        }

        // Buys only the gap: needing 5 while holding 2 buys 3.
        var count = ingridient.count - item.count;
        var outsideCraftWindow = !(CraftInterface.HasInstance && CraftInterface.instance.isActiveAndEnabled);
        // The statistic source is the open craft recipe's name, or "decor" when no craft window is
        // active.
        var source = !outsideCraftWindow ? CraftInterface.instance.recipe.StatisticName : "decor";

        // After the storage call, the local inventory is updated to match: bought items are added
        // and each cost entry is removed, all tagged with the same source.
        Storage.BuyIngridients(ingridient.gameItemUID, count);
        Inventory.instance.AddItem<BuyTraffic>(item.gameItem, count, Storage.IsLocal).WithSpecificSource(source);

        foreach (var cost in c.items)
            Inventory.instance.RemoveItem<IngridientTraffic>(cost.gameItem, cost.count, Storage.IsLocal).WithSpecificSource(source);

        UpdateText();

        // Inside a craft window, the parent's craft button is refreshed, since the recipe may now
        // be complete.
        if (!outsideCraftWindow)
        {
            GetComponentInParent<CraftInterface>().UpdateCraftButton();
        }
    }

    public void ButtonSound()
    {
        AudioManager.instance.PlayUI(GamePreferences.instance.buttonSound);
    }
}
