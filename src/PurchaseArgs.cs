/*
 * Event data for a completed purchase: the product id and the amount granted.
 */
using System;

public class PurchaseArgs : EventArgs
{
    public int Coins { get; set; }
    public string ProductId { get; set; }
}
