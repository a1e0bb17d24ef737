/*
 * Drives Google Play billing through the AndroidInAppPurchaseManager singleton as a chain of
 * events. Init subscribes to the purchased, consumed and setup events and calls loadStore. A
 * successful setup subscribes to product retrieval and requests product details, and a successful
 * retrieval sets IsInited. A purchase is first consumed, and it is reported to the base class only
 * when consumption succeeds. Every failure sends an analytics event with its own code (105 to
 * 108). Purchase and consume failures also call OnError, with the SKU or with null when the event
 * carries no BillingResult.
 */
using UnionAssets.FLE;
using UnityEngine;


public class AndroidPurchaseManager : PurchaseManager
{
    public AndroidPurchaseManager(MonoBehaviour contextBehaviour)
        : base(contextBehaviour)
    {
    }

    protected override void Init()
    {
        AndroidInAppPurchaseManager.instance.addEventListener(AndroidInAppPurchaseManager.ON_PRODUCT_PURCHASED, OnProductPurchased);
        AndroidInAppPurchaseManager.instance.addEventListener(AndroidInAppPurchaseManager.ON_PRODUCT_CONSUMED, OnProductConsumed);
        AndroidInAppPurchaseManager.instance.addEventListener(AndroidInAppPurchaseManager.ON_BILLING_SETUP_FINISHED, OnBillingConnected);

        AndroidInAppPurchaseManager.instance.loadStore();
    }

    public override string GetProductPriceById(string sku)
    {
        // Returns the empty string while the inventory holds no details for the SKU, for example
        // before product retrieval has succeeded.
        var product = AndroidInAppPurchaseManager.instance.inventory.GetProductDetails(sku);
        if (product != null)
        {
            return product.price;
        }

        return string.Empty;
    }

    public override void Purchase(string sku)
    {
        AndroidInAppPurchaseManager.instance.purchase(sku);
    }

    /// <summary>
    /// A one-shot handler that unsubscribes itself before acting. A failed setup is only logged and
    /// reported with code 105. No products are then requested and IsInited stays false.
    /// </summary>
    private void OnBillingConnected(CEvent e)
    {
        var result = e.data as BillingResult;

        AndroidInAppPurchaseManager.instance.removeEventListener(AndroidInAppPurchaseManager.ON_BILLING_SETUP_FINISHED, OnBillingConnected);

        if (result != null && result.isSuccess)
        {
            AndroidInAppPurchaseManager.instance.addEventListener(AndroidInAppPurchaseManager.ON_RETRIEVE_PRODUC_FINISHED, OnRetrieveProductsFinished);
            AndroidInAppPurchaseManager.instance.retrieveProducDetails();
        }
        else
        {
            if (result == null)
            {
                Logger.LogError("Erorr while billing initialization ", "BILLING");
                Analytic.SendEvent("Error during billing connection", 105);
            }
            else
            {
                Logger.LogError("Erorr while billing initialization " + result.message + string.Format("Response {0}", result.response), "BILLING");
                Analytic.SendEvent("Error during billing connection" + result.message + string.Format("Response {0}", result.response), 105);
            }
        }
    }

    /// <summary>
    /// The final step of a purchase. Only success here reaches OnPurchasedProduct. A failure
    /// reports code 106 and passes the SKU to OnError, or null when the result is missing.
    /// </summary>
    private void OnProductConsumed(CEvent e)
    {
        var result = e.data as BillingResult;

        if (result != null && result.isSuccess)
        {
            OnPurchasedProduct(result.purchase.SKU);
        }
        else
        {
            if (result == null)
            {
                OnError(null);
                Analytic.SendEvent("Failed to consume product", 106);
            }
            else
            {
                OnError(result.purchase.SKU);
                Analytic.SendEvent("Failed to consume product" + result.message + string.Format("Response {0}", result.response), 106);
            }
        }
    }

    /// <summary>
    /// A failure reports code 107 and calls OnError with the SKU, or with null when the result is
    /// missing.
    /// </summary>
    private void OnProductPurchased(CEvent e)
    {
        var result = e.data as BillingResult;

        if (result != null && result.isSuccess)
        {
            // A successful purchase is consumed first, and its outcome arrives in
            // OnProductConsumed.
            AndroidInAppPurchaseManager.instance.consume(result.purchase.SKU);
        }
        else
        {
            if (result == null)
            {
                Analytic.SendEvent("Failed to purchase product", 107);
                OnError(null);
            }
            else
            {
                Analytic.SendEvent("Failed to purchase product" + result.message + string.Format("Response {0}", result.response), 107);
                OnError(result.purchase.SKU);
            }
        }
    }

    /// <summary>
    /// Also one-shot. Only success sets IsInited. A failure reports code 108 and leaves the manager
    /// uninitialized.
    /// </summary>
    private void OnRetrieveProductsFinished(CEvent e)
    {
        var result = e.data as BillingResult;

        AndroidInAppPurchaseManager.instance.removeEventListener(AndroidInAppPurchaseManager.ON_RETRIEVE_PRODUC_FINISHED, OnRetrieveProductsFinished);

        if (result != null && result.isSuccess)
        {
            IsInited = true;
        }
        else
        {
            if (result == null)
                Analytic.SendEvent("Failed to retrieve products", 108);
            else
                Analytic.SendEvent("Failed to retrieve products" + result.message + string.Format("Response {0}", result.response), 108);
        }
    }
}
