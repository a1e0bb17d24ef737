// Stand-in for the Android Native plugin's Google Play billing: a plain replacement, not the plugin.
// The store answers on a later frame; a purchase is unpaid unless a test's own call sets Paid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnionAssets.FLE;
using UnityEngine;

namespace UnionAssets.FLE
{
    public class CEvent
    {
        public CEvent(string name, object data)
        {
            this.name = name;
            this.data = data;
        }

        public string name { get; private set; }

        public object data { get; private set; }
    }
}

public class AndroidNativeSettings
{
    public static readonly AndroidNativeSettings Instance = new AndroidNativeSettings();

    public List<string> InAppProducts = new List<string>();
}

public class ProductDetails
{
    public string price { get; internal set; }
}

public class Inventory
{
    internal readonly Dictionary<string, ProductDetails> details = new Dictionary<string, ProductDetails>();

    public ProductDetails GetProductDetails(string sku)
    {
        ProductDetails product;
        return details.TryGetValue(sku, out product) ? product : null;
    }
}

public class PurchaseDetails
{
    public string SKU { get; internal set; }
}

public class BillingResult
{
    public bool isSuccess { get; internal set; }

    public int response { get; internal set; }

    public string message { get; internal set; }

    public PurchaseDetails purchase { get; internal set; }
}

public class AndroidInAppPurchaseManager
{
    public const string ON_BILLING_SETUP_FINISHED = "ON_BILLING_SETUP_FINISHED";
    public const string ON_RETRIEVE_PRODUC_FINISHED = "ON_RETRIEVE_PRODUC_FINISHED";
    public const string ON_PRODUCT_PURCHASED = "ON_PRODUCT_PURCHASED";
    public const string ON_PRODUCT_CONSUMED = "ON_PRODUCT_CONSUMED";

    private readonly Dictionary<string, string> listing;
    private readonly List<KeyValuePair<string, Action<CEvent>>> listeners = new List<KeyValuePair<string, Action<CEvent>>>();
    private readonly List<string> owned = new List<string>();

    // The store's listing, SKU to price, as its console holds it.
    public AndroidInAppPurchaseManager(Dictionary<string, string> listing)
    {
        this.listing = listing;
        inventory = new Inventory();
    }

    public static AndroidInAppPurchaseManager instance { get; set; }

    public Inventory inventory { get; private set; }

    public bool Paid { get; set; }

    public void addEventListener(string eventName, Action<CEvent> listener)
    {
        listeners.Add(new KeyValuePair<string, Action<CEvent>>(eventName, listener));
    }

    public void removeEventListener(string eventName, Action<CEvent> listener)
    {
        listeners.Remove(new KeyValuePair<string, Action<CEvent>>(eventName, listener));
    }

    /// <summary>
    /// Reports setup success whenever the network is reachable, without contacting Google Play as
    /// the plugin does.
    /// </summary>
    public void loadStore()
    {
        Answer(ON_BILLING_SETUP_FINISHED, true, null);
    }

    public void retrieveProducDetails()
    {
        foreach (var sku in AndroidNativeSettings.Instance.InAppProducts.Where(listing.ContainsKey))
        {
            inventory.details[sku] = new ProductDetails { price = listing[sku] };
        }

        Answer(ON_RETRIEVE_PRODUC_FINISHED, true, null);
    }

    /// <summary>
    /// Succeeds only when Paid is set, whereas the plugin opens Google Play's purchase dialog.
    /// </summary>
    public void purchase(string sku)
    {
        if (Answer(ON_PRODUCT_PURCHASED, Paid && listing.ContainsKey(sku), sku))
        {
            owned.Add(sku);
        }
    }

    public void consume(string sku)
    {
        Answer(ON_PRODUCT_CONSUMED, owned.Remove(sku), sku);
    }

    private bool Answer(string eventName, bool success, string sku)
    {
        var reachable = Application.internetReachability != NetworkReachability.NotReachable;
        var result = new BillingResult
        {
            isSuccess = success && reachable,
            response = !reachable ? 2 : success ? 0 : 1,
            message = !reachable ? "Service unavailable" : success ? "OK" : "User canceled",
            purchase = new PurchaseDetails { SKU = sku }
        };

        Engine.Later(() =>
        {
            foreach (var listener in listeners.Where(pair => pair.Key == eventName).ToArray())
            {
                listener.Value(new CEvent(eventName, result));
            }
        });

        return result.isSuccess;
    }
}
