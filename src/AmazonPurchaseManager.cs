/*
 * Adapts the Amazon in-app purchasing service to the PurchaseManager base class. Init registers
 * response listeners and asks for product data for the SKUs listed in AndroidNativeSettings. A
 * successful product-data reply caches the SKU map and sets IsInited. A failed reply is logged and
 * schedules a retry coroutine on the context behaviour. Each purchase reply is acknowledged to the
 * store as fulfilled and then reported to the base class through OnPurchasedProduct, or through
 * OnError on failure.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.amazon.device.iap.cpt;

public class AmazonPurchaseManager : PurchaseManager
{
    /// <summary>
    /// Used only to run the retry coroutine through StartCoroutine.
    /// </summary>
    private readonly MonoBehaviour contextBehaviour;
    private IAmazonIapV2 iapService;
    /// <summary>
    /// Null until the first successful product-data reply, which replaces it with the service's SKU
    /// map.
    /// </summary>
    private Dictionary<string, ProductData> productDataMap;

    public AmazonPurchaseManager(MonoBehaviour contextBehaviour)
        : base(contextBehaviour)
    {
        this.contextBehaviour = contextBehaviour;
    }

    public override string GetProductPriceById(string sku)
    {
        ProductData productData;

        // Returns the empty string until product data has arrived, and for any SKU the store did
        // not return.
        if (productDataMap != null && productDataMap.TryGetValue(sku, out productData))
        {
            return productData.Price;
        }

        return string.Empty;
    }

    public override void Purchase(string sku)
    {
        // Relies on Init having assigned iapService. The result arrives later in
        // IapService_PurchaseResponse.
        iapService.Purchase(new SkuInput { Sku = sku });
    }

    protected override void Init()
    {
        iapService = AmazonIapV2Impl.Instance;
        // Listeners are attached before the first request so that the asynchronous reply finds a
        // handler.
        iapService.AddPurchaseResponseListener(IapService_PurchaseResponse);
        iapService.AddGetProductDataResponseListener(IapService_ProductDataResponse);

        GetProductData();

        Logger.Log("Initialize Amazon billing", "BILLING");
    }

    private void GetProductData()
    {
        iapService.GetProductData(new SkusInput { Skus = AndroidNativeSettings.Instance.InAppProducts });
    }

    /// <summary>
    /// When offline, it polls once per frame until the device is reachable and then requests at
    /// once. When online, it waits 30 seconds first. Each further failure starts another coroutine
    /// from the response handler, so retries continue until a reply succeeds.
    /// </summary>
    private IEnumerator RetryGetProductData()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            while (Application.internetReachability == NetworkReachability.NotReachable)
            {
                yield return null;
            }

            GetProductData();
        }
        else
        {
            yield return new WaitForSeconds(30);

            GetProductData();
        }
    }

    private void IapService_ProductDataResponse(GetProductDataResponse response)
    {
        if (response.Status == "SUCCESSFUL")
        {
            productDataMap = response.ProductDataMap;
            IsInited = true;
            Logger.Log("SUCCESSFUL Initialized", "BILLING");
        }
        else
        {
            var message = string.Format("Failed to GetProductData {0}", response.Status);
            Analytic.SendEvent(message, 0);
            Logger.LogError(message, "BILLING");

            contextBehaviour.StartCoroutine(RetryGetProductData());
        }
    }

    private void IapService_PurchaseResponse(PurchaseResponse response)
    {
        var sku = response.PurchaseReceipt.Sku;
        if (response.Status == "SUCCESSFUL")
        {
            var notifyFulfillmentInput = new NotifyFulfillmentInput
            {
                FulfillmentResult = "FULFILLED ",
                ReceiptId = response.PurchaseReceipt.ReceiptId
            };

            // Fulfillment is reported to the store before the base class learns of the purchase.
            iapService.NotifyFulfillment(notifyFulfillmentInput);

            OnPurchasedProduct(sku);
        }
        else
        {
            var message = string.Format("Failed to purchase product {0} with status {1}", sku, response.Status);
            Analytic.SendEvent(message, 0);
            Logger.LogError(message, "BILLING");
            OnError(sku);
        }
    }
}
