// Stand-in for Amazon's in-app purchasing: a plain replacement, not Amazon's SDK.
// The store answers on a later frame; a purchase is unpaid unless a test's own call sets Paid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.amazon.device.iap.cpt
{
    public interface IAmazonIapV2
    {
        void AddPurchaseResponseListener(Action<PurchaseResponse> listener);

        void AddGetProductDataResponseListener(Action<GetProductDataResponse> listener);

        void GetProductData(SkusInput input);

        void Purchase(SkuInput input);

        void NotifyFulfillment(NotifyFulfillmentInput input);
    }

    public class SkuInput
    {
        public string Sku { get; set; }
    }

    public class SkusInput
    {
        public List<string> Skus { get; set; }
    }

    public class NotifyFulfillmentInput
    {
        public string ReceiptId { get; set; }

        public string FulfillmentResult { get; set; }
    }

    public class ProductData
    {
        public string Price { get; set; }
    }

    public class GetProductDataResponse
    {
        public string Status { get; set; }

        public Dictionary<string, ProductData> ProductDataMap { get; set; }
    }

    public class PurchaseReceipt
    {
        public string Sku { get; set; }

        public string ReceiptId { get; set; }
    }

    public class PurchaseResponse
    {
        public string Status { get; set; }

        public PurchaseReceipt PurchaseReceipt { get; set; }
    }

    public class AmazonIapV2Impl : IAmazonIapV2
    {
        private readonly Dictionary<string, string> listing;
        private readonly List<Action<PurchaseResponse>> purchaseListeners = new List<Action<PurchaseResponse>>();
        private readonly List<Action<GetProductDataResponse>> productDataListeners = new List<Action<GetProductDataResponse>>();

        // The store's listing, SKU to price, as its console holds it.
        public AmazonIapV2Impl(Dictionary<string, string> listing)
        {
            this.listing = listing;
        }

        public static AmazonIapV2Impl Instance { get; set; }

        public bool Paid { get; set; }

        private static bool Reachable
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }

        public void AddPurchaseResponseListener(Action<PurchaseResponse> listener)
        {
            purchaseListeners.Add(listener);
        }

        public void AddGetProductDataResponseListener(Action<GetProductDataResponse> listener)
        {
            productDataListeners.Add(listener);
        }

        public void GetProductData(SkusInput input)
        {
            Answer(productDataListeners, new GetProductDataResponse
            {
                Status = Reachable ? "SUCCESSFUL" : "FAILED",
                ProductDataMap = input.Skus.Where(listing.ContainsKey).ToDictionary(sku => sku, sku => new ProductData { Price = listing[sku] })
            });
        }

        /// <summary>
        /// Succeeds only when Paid is set, whereas Amazon's SDK shows its purchase dialog to the
        /// user.
        /// </summary>
        public void Purchase(SkuInput input)
        {
            var paid = Paid && Reachable && listing.ContainsKey(input.Sku);
            var receipt = new PurchaseReceipt { Sku = input.Sku, ReceiptId = paid ? Guid.NewGuid().ToString() : null };
            Answer(purchaseListeners, new PurchaseResponse { Status = paid ? "SUCCESSFUL" : "FAILED", PurchaseReceipt = receipt });
        }

        /// <summary>
        /// Only logs the receipt, whereas Amazon's SDK reports the fulfillment result to the Amazon
        /// store.
        /// </summary>
        public void NotifyFulfillment(NotifyFulfillmentInput input)
        {
            Debug.Log(string.Format("Amazon IAP: receipt {0} {1}", input.ReceiptId, input.FulfillmentResult));
        }

        private static void Answer<T>(List<Action<T>> listeners, T response)
        {
            Engine.Later(() =>
            {
                foreach (var listener in listeners.ToArray())
                {
                    listener(response);
                }
            });
        }
    }
}
