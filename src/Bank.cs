/*
 * Connects Unity IAP to the game's server for consumable purchases. The constructor reads a
 * product-to-bonus list from Model, registers the products for Google Play and starts store
 * initialisation. The store then calls back OnInitialized, ProcessPurchase or the failure
 * handlers. A purchase is left pending until the server's reply to an SROBuy request confirms it.
 * The purchase is then confirmed with the store, recorded in statistics and its bonus items are
 * added to Inventory. GetProducts narrows the store's product list with a per-currency filter that
 * is cached until the currency code changes.
 */
using System.Linq;
using UnityEngine.Purchasing;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class BankManager : IStoreListener
{
    /// <summary>
    /// Set in OnInitialized. It stays null if initialisation never ran or failed, so Purchase and
    /// GetProducts need ready to be true first.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;
    
    /// <summary>
    /// Currency code the cached countryFilter was built for. Starting empty forces the first
    /// GetProducts call to build the filter.
    /// </summary>
    private string currencyCode = string.Empty;
    /// <summary>
    /// Product ids allowed for the current currency. Null means every product is shown.
    /// </summary>
    private string[] countryFilter;

    /// <summary>
    /// Index-aligned with bonuses: products[i] is paid for with bonuses[i]. GetBonus depends on
    /// this alignment.
    /// </summary>
    private string[] products;
    private BonusArtikulInfo[] bonuses;
    
    #region constructor and initialization
    /// <summary>
    /// Created either by Setup after Storage is ready or by the instance getter, whichever comes
    /// first.
    /// </summary>
    static BankManager _instance;
    
    /// <summary>
    /// Parses entries such as "coins_a=12;coins_b=13" into products ["coins_a","coins_b"] and
    /// bonuses for ids 12 and 13. Only the first entry is checked for the name=id shape. An early
    /// return leaves the store uninitialised and ready false.
    /// </summary>
    public BankManager()
    {
        string paymentParams = Model.SC_ANDROID_PAYMENT_PARAMS;

        if(String.IsNullOrEmpty(paymentParams))
        {
            Debug.LogError("[bank] Empty bank params. Won't initialize bank system");
            return;
        }
        var pairs = paymentParams.Split(';');
        if(pairs.Length == 0)
        {
            Debug.LogError("[bank] Empty bank params. Won't initialize bank system");
            return;
        }

        Debug.Log("[bank] Positions: [" + string.Join(",", pairs));
        var firstElem = pairs[0].Split('=');
        if (firstElem.Length != 2)
        {
            Logging.Error("[bank] Payment config error at element: " + pairs[0]);
            return;
        }

        var posToProductAndBonus = pairs.Select(p => p.Split('='));
        products = posToProductAndBonus.Select(p => p[0]).ToArray();
        // Each bonus id must parse as a uint, and it is looked up through Model.Get.
        bonuses = posToProductAndBonus.Select(p => uint.Parse(p[1])).Select(pid => Model.Get<BonusArtikulInfo>(pid)).ToArray();

        Debug.Log("[bank] All products: [" + string.Join(", ", products.ToArray()) + "]"); 
        Debug.Log("[bank] All bonuses: [" + string.Join(", ", bonuses.Select(b => b.OriginalName).ToArray()) + "]"); 
        
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        // Each product is registered as consumable, using the same id as its Google Play store id.
        foreach(var product in products)
            builder.AddProduct(product, ProductType.Consumable, new IDs
            {
                product,
                GooglePlay.Name
            });
        // Hands this object to Unity IAP as listener, so the callbacks below arrive later rather
        // than during construction.
        UnityPurchasing.Initialize(this, builder);
    }
    

    /// <summary>
    /// Deferred creation: builds the instance only once Storage is ready, and only if the instance
    /// getter has not built it already.
    /// </summary>
    public static void Setup() {
        Scheduler.instance.StartCoroutine(DoSetup());
    }
    
    static IEnumerator DoSetup() {
        yield return Scheduler.WaitFor(() => Storage.Ready);
        if(_instance == null)
            _instance = new BankManager();
    }

    #endregion

    /// <summary>
    /// Creates the manager on first access without waiting for Storage, unlike Setup.
    /// </summary>
    public static BankManager instance {
        get {
            if(_instance != null) {
                return _instance;
            }
            
            _instance = new BankManager();
            return _instance;
        }
    }

    public bool ready { get; private set; }

    /// <summary>
    /// Keeps the controller and extensions, logs each product's metadata, marks the bank ready, and
    /// then asks the Apple extension to restore transactions.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.LogWarning(string.Format("Initialized using {0} {1}", controller, extensions));
        this.controller = controller;
        
        this.extensions = extensions;
        foreach(var product in controller.products.all) { // Log out products meta information for future reference
            var meta = product.metadata;
            Debug.LogWarning(" ----- Product info for " + product.definition.id + "-----" +
                          "\nrecipient=" + product.receipt +
                          "\ntransactionId=" + product.transactionID +
                          "\nmeta.isoCurrencyCode=" + meta.isoCurrencyCode +
                          "\nmeta.localizedDescription=" + meta.localizedDescription +
                          "\nmeta.localizedPrice=" + meta.localizedPrice +
                          "\nmeta.localizedPriceString=" + meta.localizedPriceString +
                          "\nmeta.localizedTitle=" + meta.localizedTitle);
        }

        ready = true;
        
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions((bool result) => {
                if(result) {
                    Debug.LogWarning("TransactionResotratBegin succeeded");
                } else {
                    Debug.LogError("TransactionResotratBegin failed");
                }
            });
    }
    
    
    void VerifyProduct(Product prod)
    {
        Scheduler.instance.StartCoroutine(DoVerifyProduct(prod));
    }

    /// <summary>
    /// Waits for Storage before sending, because the server request goes through Storage.
    /// </summary>
    IEnumerator DoVerifyProduct(Product prod)
    {
        yield return Scheduler.WaitFor(()=> Storage.Ready);
        SendBuyRequest(prod);
    }
    
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("Initialize failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.LogWarning("Processing purchases... " + e);

        SendBuyRequest(e.purchasedProduct);

        // Pending keeps the purchase open with the store. It is confirmed only in
        // OnPurchaseAccepted after the server accepts it.
        return PurchaseProcessingResult.Pending;
    }

    /// <summary>
    /// Handles the server's reply to SendBuyRequest. On success the purchase is confirmed, logged
    /// with the total item count and granted. On decline the same product is sent again, and this
    /// repeats for each decline.
    /// </summary>
    void OnPurchaseAccepted(StorageRequest storageRequest)
    {
        var act_answer = storageRequest as SROBuy;

        if (act_answer.success)
        {
            Debug.LogWarning("Complete purchase server request, giving money(" + act_answer.bonus.items.Count() + ")");
            controller.ConfirmPendingPurchase(act_answer.info.product);
            RemoteStatistic.BankBuy(act_answer.info.product, act_answer.info.transactionID, act_answer.bonus.items.Sum(i => i.count));
            GiveMoney(act_answer);
        }
        else
        {
            Debug.LogError("Server decline In-App purchase, retrying...");
            SendBuyRequest(act_answer.info.product);
        }
    }
        
    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.LogError("Purchase failed: " + reason);
    }


    #region Public API
    public void Purchase(string product)
    {
        Debug.LogWarning("Purchasing " + product);

        controller.InitiatePurchase(product);
	}

    /// <summary>
    /// The index counts into the filtered list from GetProducts, not into the configured products
    /// array.
    /// </summary>
    public void Purchase(int productIndex)
    {
        Purchase(GetProducts()[productIndex].definition.id);
    }

    /// <summary>
    /// Takes the currency of the first store product as the code for all of them. It needs at least
    /// one product in the store.
    /// </summary>
    public string GetCommonCurrencyCode()
    {
        ProductMetadata meta = controller.products.all[0].metadata;
        return meta.isoCurrencyCode;
    }

    /// <summary>
    /// Example: with currency "EUR" and SC_IOS_PAYMENT_COUNTRIES "USD=p1,p2;DEF=p1", no EUR entry
    /// matches, so the DEF list [p1] becomes the filter and only p1 is returned.
    /// </summary>
    public Product[] GetProducts()
    {
        if(currencyCode != GetCommonCurrencyCode())
        {
            currencyCode = GetCommonCurrencyCode();
            countryFilter = null;
            string[] defaultCountryFilter = null;
            
            string[] countryFilterParams = Model.SC_IOS_PAYMENT_COUNTRIES.Split(new char[]{';', '\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
            
            foreach(var f in countryFilterParams)
            {
                var argPair = f.Split(new char[]{'=', ' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
                if(argPair.Length == 2)
                {
                    // A matching currency entry ends the scan. A DEF entry seen earlier is kept
                    // only as a fallback and is ignored once a match is found.
                    if(argPair[0] == currencyCode)
                    {
                        countryFilter = argPair[1].Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
                        break;
                    } else if(argPair[0] == "DEF")
                    {
                        defaultCountryFilter = argPair[1].Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
                    }
                }
            }
            if(countryFilter == null)
                countryFilter = defaultCountryFilter;

            if(countryFilter != null)
                Debug.Log("[bank] countryFilter: [" + string.Join(", ", countryFilter) + "]"); 
            else
                Debug.Log("[bank] countryFilter: null"); 
        }
        // The filter is compared against product ids. With no matching entry and no DEF entry,
        // every product passes.
        return controller.products.all.Where(p=>countryFilter == null || countryFilter.Contains(p.definition.id)).ToArray();
    }
    #endregion Public API

    #region Client Miscellaneous

    /// <summary>
    /// Finds the product's position in the configured list and returns the bonus at that position.
    /// The product id must be one of the configured products.
    /// </summary>
    public BonusArtikulInfo GetBonus(Product product)
    {
        var indx = Array.IndexOf(products, product.definition.id);
        return bonuses[indx];
    }

    #endregion Client Miscellaneous

    #region Private Methods
    /// <summary>
    /// Adds each bonus item from the server's reply to Inventory, tagged with the purchased product
    /// id as its source.
    /// </summary>
    void GiveMoney(SROBuy buy_params)
    {
        var price = Model.GetContagentProductPrice(buy_params.info.productID);
        foreach (var item in buy_params.bonus.items)
        {
            Inventory.instance.AddItem<BuyTraffic>(item).WithSpecificSource(buy_params.info.productID);
        }
    }


    /// <summary>
    /// Wraps the store product in a BuyInfo and sends it to the server. The reply goes to
    /// OnPurchaseAccepted.
    /// </summary>
    void SendBuyRequest(Product prod) {
        var request = new SROBuy(new BuyInfo(prod));
        Storage.DoRequest(request, OnPurchaseAccepted);
    }
    #endregion Private Methods
}

#region Data Structures
/// <summary>
/// Plain holder for one product's store and price details. The constructor copies each argument
/// into the field of the same name.
/// </summary>
public class BankProduct
{
    public string ProductId;
    public string PriceLocaleCurrencySymbol;
    public string PriceLocaleCurrencyCode;
    public string LocalizedPrice;
    public string LocalizedTitle;
    public decimal Price;

    public BankProduct(string ProductId, string PriceLocaleCurrencySymbol, string PriceLocaleCurrencyCode, string LocalizedPrice, string LocalizedTitle, decimal Price)
    {
        this.ProductId = ProductId;
        this.PriceLocaleCurrencySymbol = PriceLocaleCurrencySymbol;
        this.PriceLocaleCurrencyCode = PriceLocaleCurrencyCode;
        this.LocalizedPrice = LocalizedPrice;
        this.LocalizedTitle = LocalizedTitle;
        this.Price = Price;
    }
}
#endregion Data Structures
