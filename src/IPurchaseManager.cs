/*
 * Store-neutral purchase interface: the SKU of each product, Start to initialize, price lookup and
 * purchase, with results raised through the PurchasedProduct and Error events.
 */
using System;

public interface IPurchaseManager
{
    event EventHandler<PurchasedProductEventArgs> PurchasedProduct;
    event EventHandler<PurchaseErrorArgs> Error;

    bool IsInited { get; }

    string DozerCoins1 { get; }
    string DozerCoins2 { get; }
    string DozerCoins3 { get; }
    string DozerCoins4 { get; }

    string FruitTime1 { get; }
    string FruitTime2 { get; }
    string FruitTime3 { get; }

    void Start();

    string GetProductPriceById(string sku);

    void Purchase(string sku);
}
