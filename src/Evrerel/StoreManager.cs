/*
 * Wraps a billing plugin for in-app purchases of three coin packs. The lazily created singleton
 * registers for item-detail, purchase and restore callbacks on first access. Launch then marks the
 * packs consumable, requests their details and restores past purchases. Store ids carry a _managed
 * suffix that is stripped before prices are cached or purchases are handled, so the rest of the
 * game sees bare ids. A purchased or owned pack adds its gold to the player and raises
 * OnProductBought, and each arriving price raises OnProductGotPrice.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Evrerel
{
    public class StoreParameters
    {
        /// <summary>
        /// Key handed to the billing plugin's InitGoogle call in InitBilling.
        /// </summary>
        public static string StoreKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
    }
}

public class StoreManager
{

    GCHandle _handle;

    static StoreManager _instance;
    Dictionary<string, string> prices;
    Billing _billing;

    public delegate void ProductBoughtEvent(string product);
    public delegate void ProductGotPriceEvent(string product);

    public StoreManager()
    {
        prices = new Dictionary<string, string>();
    }

    /// <summary>
    /// The first access creates the manager and calls InitBilling once; prices and restores are
    /// requested only after Launch.
    /// </summary>
    public static StoreManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StoreManager();
                _instance.InitBilling();
            }
            return _instance;
        }
    }

    public void InitBilling()
    {
        _billing = Billing.Instance;
        string key = Evrerel.StoreParameters.StoreKey;
        _billing.InitGoogle(key);
        
        _billing.onBillingItemUpdated += OnDetailsUpdated;
        _billing.onPurchaseResult += OnPurchaseItem;
        _billing.onRestoredItems += OnRestoredItems;
    }

    void Init()
    {
        string ids = "wtq.pack1_managed wtq.pack2_managed wtq.pack3_managed";
        // All three ids are passed in one space-separated string.
        _billing.MarkItemsConsumable(ids);
        _billing.getItemDetail  (ids);
        _billing.restoreItems();
    }

    public event ProductBoughtEvent OnProductBought;
    public event ProductGotPriceEvent OnProductGotPrice;

    public void Launch()
    {
        Init();
    }

    void OnDetailsUpdated(String id, String price)
    {
        UnityEngine.Debug.Log("OnDetailsUpdated " + id + " " + price);
        // Strips the _managed suffix so the price is cached under the bare id; for example,
        // wtq.pack1_managed becomes wtq.pack1.
        if (id.EndsWith("_managed")) id = id.Substring(0, id.Length - "_managed".Length);
        OnPriceResponce(id, price);
    }

    void OnPurchaseItem(String id, Billing.PurchaseResult resultCode)
    {
        Debug.Log("StoreProvider.OnPurchaseItem " + id + " " + resultCode);
        if (id.EndsWith("_managed")) id = id.Substring(0, id.Length - "_managed".Length);
        // Owned is treated like Purchased, which is how restored items reach OnBought; other
        // results that are not Error are ignored.
        if (resultCode == Billing.PurchaseResult.Purchased || resultCode == Billing.PurchaseResult.Owned)
        {
            FlurryAgent.Instance.logEvent("BuyComplete_" + id);
            FlurryAgent.Instance.logEvent("BuyComplete", new Dictionary<string, string> {{"productID", id}});
            OnBought(id);
        }
        else if (resultCode == Billing.PurchaseResult.Error)
        {
            Debug.LogError("OnPurchaseItem.Error");
        }
    }

    public void OnRestoredItems(String[] itemIDs)
    {
        foreach(String id in itemIDs)
        {
            Debug.Log("Restore consumable item: " + id);
            // Only ids with the _managed suffix are credited, and each one goes through
            // OnPurchaseItem as Owned, which grants its pack's gold.
            if (id.EndsWith("_managed")) OnPurchaseItem(id, Billing.PurchaseResult.Owned);
        }
    }

    public void AddProduct(string productID)
    {
        // Registers the id with a null price, which priceForProduct reports as unknown until a
        // price arrives.
        prices[productID] = null;
    }

    public void BuyProduct(string productID)
    {
        FlurryAgent.Instance.logEvent("BuyProduct", new Dictionary<string, string> {{"ID", productID}});
        // On Android the id is lowercased and suffixed; priceForProduct strips the suffix again
        // for the lookup. Without a cached price no purchase starts: only the details are
        // requested, and the call has to be repeated once the price arrives.
        if (UnityEngine.Application.platform == RuntimePlatform.Android) productID = productID.ToLower() + "_managed";
        if (priceForProduct(productID) != null)
        {
            _billing.purchaseItem(productID);
        }
        else
        {
            _billing.getItemDetail(productID);
        }
    }

    public void OnPriceResponce(string product, string price)
    {
        prices[product] = price;
        if (OnProductGotPrice != null)
            OnProductGotPrice(product);
    }

    public void OnBought(string product)
    {
        FlurryAgent.Instance.logEvent("BoughtProduct", new Dictionary<string, string> {{"ID", product}});
        // Comparisons are case-insensitive through ToLower. Packs 1 to 3 map to packGold indexes 0
        // to 2; any other id grants no gold but still raises OnProductBought.
        if (product.ToLower().Equals("wtq.pack1"))
        {
            WTQPlayer.Instance.AddGold(DataManager.packGold[0]);
        }
        if (product.ToLower().Equals("wtq.pack2"))
        {
            WTQPlayer.Instance.AddGold(DataManager.packGold[1]);
        }
        if (product.ToLower().Equals("wtq.pack3"))
        {
            WTQPlayer.Instance.AddGold(DataManager.packGold[2]);
        }
        if (OnProductBought != null) OnProductBought(product);
    }
    public string priceForProduct(string productID)
    {
        // Tries the exact bare id first, then its lowercase form. Returns null when neither is
        // cached or when the cached price is still null.
        if (productID.EndsWith("_managed")) productID = productID.Substring(0, productID.Length - "_managed".Length);
        if (prices.ContainsKey(productID))
        {
            return prices[productID];
        }
        productID = productID.ToLower();
        if (prices.ContainsKey(productID))
        {
            return prices[productID];
        }
        return null;
    }
}
