/*
 * Event data for a native purchase that is read-only after construction. Currency and revenue are
 * strings that PaymentManager passes straight to analytics.
 */
using System;

public class PurchasedProductEventArgs : EventArgs
{
    public PurchasedProductEventArgs(string productId, string currency, string revenue)
    {
        ProductId = productId;
        Currency = currency;
        Revenue = revenue;
    }

    public string ProductId { get; private set; }

    public string Currency { get; private set; }

    public string Revenue { get; private set; }
}
