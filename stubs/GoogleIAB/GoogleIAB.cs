// Stand-in for the Google Play in-app billing plug-in (a billing service that can't be had here).
// Billing is supported and the store lists "unlimited1", but it never sells: a purchase always
// fails. Only a test's own call to reportPurchase makes it report a purchase.
using System;
using System.Collections.Generic;
using System.Linq;

public class GooglePurchase
{
    public enum PurchaseState { Purchased, Canceled, Refunded }

    public string productId;
    public PurchaseState purchaseState;
}

public class GoogleSkuInfo
{
    public string productId;
    public string price;
}

public static class GoogleIABManager
{
#pragma warning disable 0067
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;
#pragma warning restore 0067

    internal static void raiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }

    internal static void raiseInventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> inventory)
    {
        if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, inventory);
    }

    internal static void raisePurchaseFailed(string error, int code) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, code); }

    internal static void raisePurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
}

public static class GoogleIAB
{
    static readonly GoogleSkuInfo[] store = { new GoogleSkuInfo { productId = "unlimited1", price = "$1.99" } };

    public static void init(string publicKey) { Later.Run(GoogleIABManager.raiseBillingSupported); }

    public static void enableLogging(bool shouldEnable) { }

    public static void setAutoVerifySignatures(bool shouldVerify) { }

    public static void queryInventory(string[] skus)
    {
        List<GoogleSkuInfo> inventory = store.Where(s => skus.Contains(s.productId)).ToList();
        Later.Run(() => GoogleIABManager.raiseInventory(new List<GooglePurchase>(), inventory));
    }

    public static void purchaseProduct(string sku)
    {
        Later.Run(() => GoogleIABManager.raisePurchaseFailed("The purchase of " + sku + " was not made", 6));
    }

    /// <summary>For tests only: the store reports the product bought.</summary>
    internal static void reportPurchase(string sku)
    {
        GoogleIABManager.raisePurchaseSucceeded(new GooglePurchase { productId = sku, purchaseState = GooglePurchase.PurchaseState.Purchased });
    }
}
