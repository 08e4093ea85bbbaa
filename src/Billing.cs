/*
 * Routes billing requests to a Google Play implementation and rebroadcasts the platform's results
 * as C# events. Callers use Instance to call getItemDetail, purchaseItem or restoreItems and
 * subscribe to the events, while the On* methods are called with parsed callback data to raise
 * them.
 */
using UnityEngine;

public class Billing
{
    private IBillingPlatform impl;

    private static Billing _instance;

    public delegate void BillingItemUpdated(string itemID, string price);
    public delegate void BillingPurchaseResult(string itemID, PurchaseResult resultCode);
    public delegate void BillingRestoredItems(string[] itemIDs);

    /// <summary>
    /// The explicit values match the integer result codes parsed from purchase callback messages,
    /// which are cast directly to this enum.
    /// </summary>
    public enum PurchaseResult
    {
        Purchased = 0,
        UserCancelled = 1,
        Error = 2,
        Owned = 7,
        NotOwned = 8
    }

    public event BillingItemUpdated onBillingItemUpdated;
    public event BillingPurchaseResult onPurchaseResult;
    public event BillingRestoredItems onRestoredItems;

    public Billing()
    {
        // The implementation is set only here, so the Google-specific methods below always find
        // it.
        impl = new GooglePlayBilling();
    }

    public void OnDetailsUpdated(string itemID, string price)
    {
        if (onBillingItemUpdated != null)
        {
            onBillingItemUpdated(itemID, price);
        }
    }

    public void OnPurchaseItem(string itemID, PurchaseResult resultCode)
    {
        if (onPurchaseResult != null)
        {
            onPurchaseResult(itemID, resultCode);
        }
    }

    public void OnRestoreItems(string[] itemIDs)
    {
        if (onRestoredItems != null)
        {
            onRestoredItems(itemIDs);
        }
    }

    // Actual platform API calls
    public void getItemDetail(string itemID)
    {
        impl.getItemDetail(itemID);
    }

    public void purchaseItem(string itemID)
    {
        impl.purchaseItem(itemID);
    }

    public void restoreItems()
    {
        impl.restoreItems();
    }

    public static Billing Instance
    {
        get
        {
            // Created lazily on first access; the constructor sets up the platform binding.
            if (_instance == null)
            {
                _instance = new Billing();
            }
            return _instance;
        }
    }

    public void InitGoogle(string publicKey)
    {
        if (impl is GooglePlayBilling)
            (impl as GooglePlayBilling).Init(publicKey);
    }

    public void MarkItemsConsumable(string itemIDs)
    {
        if (impl is GooglePlayBilling)
            (impl as GooglePlayBilling).setItemsConsumable(itemIDs);
    }
}
