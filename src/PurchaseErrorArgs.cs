/*
 * Event data for a failed purchase, naming the product by its id.
 */
using System;

public class PurchaseErrorArgs : EventArgs
{
    public string ProductId { get; set; }
}
