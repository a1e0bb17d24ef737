/*
 * Shared base for store-specific purchase managers. It fixes the game's SKU names, lets Start run
 * the subclass's Init, and leaves price lookup and purchase to the subclass. Subclasses report
 * results through OnPurchasedProduct, which gets the USD price from PaymentManager and raises
 * PurchasedProduct, and through OnError, which raises Error with the SKU.
 */
using System;
using UnityEngine;

public abstract class PurchaseManager : IPurchaseManager
{
    protected PurchaseManager(MonoBehaviour contextBehaviour)
    {
    }

    public event EventHandler<PurchasedProductEventArgs> PurchasedProduct;
    public event EventHandler<PurchaseErrorArgs> Error;

    public bool IsInited { get; protected set; }

    public string DozerCoins1
    {
        get { return "dozer_coins_1"; }
    }

    public string DozerCoins2
    {
        get { return "dozer_coins_2"; }
    }

    public string DozerCoins3
    {
        get { return "dozer_coins_3"; }
    }

    public string DozerCoins4
    {
        get { return "dozer_coins_4"; }
    }

    public string FruitTime1
    {
        get { return "fruit_time_1"; }
    }

    public string FruitTime2
    {
        get { return "fruit_time_2"; }
    }

    public string FruitTime3
    {
        get { return "fruit_time_3"; }
    }

    public void Start()
    {
        Init();
    }

    public abstract string GetProductPriceById(string sku);

    public abstract void Purchase(string sku);

    protected abstract void Init();

    protected void OnPurchasedProduct(string sku)
    {
        var revenue = PaymentManager.Instance.GetProductPriceById_Usd(sku);
        // Copying the delegate first keeps a handler removed between the check and the call from
        // leaving it null.
        var handler = PurchasedProduct;
        if (handler != null) handler(this, new PurchasedProductEventArgs(sku, "USD", revenue));
    }

    protected void OnError(string sku)
    {
        var handler = Error;
        if (handler != null) handler(this, new PurchaseErrorArgs { ProductId = sku });
    }
}
