/*
 * A singleton front end for in-app purchases. Start creates the Amazon or Google manager chosen by
 * the configured Android platform, starts it, subscribes to its success and error events, builds a
 * table of USD price strings, and loads the persisted purchase count. Purchase remembers the
 * source and clears ApplicationManager.CanQuitOnPause until a result arrives. On success, the
 * count is raised and saved, an analytics event is sent, the SKU is converted to an amount, and
 * PurchaseSucceeded is raised. On error, the native arguments are forwarded unchanged.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class PaymentManager : BaseGenericSingleton<PaymentManager>
{
    /// <summary>
    /// Null until Start runs, so every SKU property, price lookup and Purchase call throws
    /// NullReferenceException before then.
    /// </summary>
    private IPurchaseManager nativePurchaseManager;

    /// <summary>
    /// Fixed USD display strings keyed by SKU, separate from the store-reported prices returned by
    /// GetProductPriceById.
    /// </summary>
    private Dictionary<string, string> prices;

    public event EventHandler<PurchaseErrorArgs> PurchaseError;
    public event EventHandler<PurchaseArgs> PurchaseSucceeded;

    /// <summary>
    /// Persisted under "PurchaseCount" and incremented before the analytics text is built, so a
    /// first purchase reports count 1.
    /// </summary>
    public int PurchaseCount { get; private set; }

    /// <summary>
    /// Kept until the next Purchase call, so a result that arrives without a new call is attributed
    /// to the previous source.
    /// </summary>
    public PurchaseSource LastPurchaseSource { get; private set; }

    /// <summary>
    /// The SKU properties below forward the ids supplied by the native manager, which serve as keys
    /// for prices and coin amounts.
    /// </summary>
    public string DozerCoins1
    {
        get { return nativePurchaseManager.DozerCoins1; }
    }

    public string DozerCoins2
    {
        get { return nativePurchaseManager.DozerCoins2; }
    }

    public string DozerCoins3
    {
        get { return nativePurchaseManager.DozerCoins3; }
    }

    public string DozerCoins4
    {
        get { return nativePurchaseManager.DozerCoins4; }
    }
        
    public string FruitTime1
    {
        get { return nativePurchaseManager.FruitTime1; }
    }

    public string FruitTime2
    {
        get { return nativePurchaseManager.FruitTime2; }
    }

    public string FruitTime3
    {
        get { return nativePurchaseManager.FruitTime3; }
    }

    public bool IsInitialized
    {
        get { return nativePurchaseManager.IsInited; }
    }

    public void Start()
    {
        // If the configured platform is neither Amazon nor Google, this throws and Start stops
        // before subscribing or loading prices.
        CreateNativePurchaseManager();

        nativePurchaseManager.Start();

        nativePurchaseManager.PurchasedProduct += NativePurchaseManagerOnPurchasedProduct;
        nativePurchaseManager.Error += NativePurchaseManager_Error;

        // Must come after the native manager exists, because the price keys are its SKU ids. A
        // null SKU id would make the indexer throw ArgumentNullException.
        InitializePrices();

        PurchaseCount = PersistenceManager.GetInt("PurchaseCount", 0);
    }

    public string GetProductPriceById(string sku)
    {
        return nativePurchaseManager.GetProductPriceById(sku);
    }

    public string GetProductPriceById_Usd(string sku)
    {
        // An unknown SKU yields the literal text "Unknown product" rather than a price.
        if (prices.ContainsKey(sku))
            return prices[sku];

        return "Unknown product";
    }

    public void Purchase(string sku, PurchaseSource source)
    {
        LastPurchaseSource = source;
        nativePurchaseManager.Purchase(sku);

        // Set back to true in both result handlers.
        ApplicationManager.CanQuitOnPause = false;
    }

    private void NativePurchaseManager_Error(object sender, PurchaseErrorArgs purchaseErrorArgs)
    {
        ApplicationManager.CanQuitOnPause = true;
        OnPurchaseError(purchaseErrorArgs);
    }

    /// <summary>
    /// Steps run in order: re-enable quitting, save the new count, send analytics, then raise the
    /// event. An unlisted PurchaseSource throws inside GetBuyCoinsEventText after the count is
    /// saved, and PurchaseSucceeded is then not raised.
    /// </summary>
    private void NativePurchaseManagerOnPurchasedProduct(object sender, PurchasedProductEventArgs purchasedProductEventArgs)
    {
        ApplicationManager.CanQuitOnPause = true;
        PurchaseCount++;
        PersistenceManager.SetInt("PurchaseCount", PurchaseCount);
        PersistenceManager.Save();

        var sku = purchasedProductEventArgs.ProductId;
        // For example, SlotPurchase on day 5 with a count of 2 produces
        // "buy_coins_slot_purchase_day_5_count_2".
        var eventText = GetBuyCoinsEventText(LastPurchaseSource);
        Analytic.SendPurchase(eventText, purchasedProductEventArgs.Currency, purchasedProductEventArgs.Revenue, sku);

        var coins = GetCoinsBySku(sku);
        OnPurchaseSucceeded(coins, sku);
    }

    protected void OnPurchaseSucceeded(int coins, string sku)
    {
        // The delegate is copied so that a subscriber removed between the check and the call
        // cannot cause a null invoke.
        var handler = PurchaseSucceeded;
        if (handler != null)
        {
            handler(this, new PurchaseArgs{ ProductId = sku, Coins = coins});
        }
    }

    private void CreateNativePurchaseManager()
    {
        switch (Configuration.Instance.androidPlatform)
        {
            case AndroidPlatform.Amazon:
                nativePurchaseManager = new AmazonPurchaseManager(this);
                break;
            case AndroidPlatform.Google:
                nativePurchaseManager = new AndroidPurchaseManager(this);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private string GetBuyCoinsEventText(PurchaseSource lastPurchaseSource)
    {
        var day = ApplicationManager.Instance.Day;
        string result;

        switch (lastPurchaseSource)
        {
            case PurchaseSource.Unknown:
                result = string.Format("buy_coins_late_cofirmation_purchase_day_{0}_count_{1}", day, PurchaseCount);
                break;
            
            case PurchaseSource.NoCoinsSplash:
                result = string.Format("buy_coins_no_coins_splash_purchase_day_{0}_count_{1}", day, PurchaseCount);
                break;
            
            case PurchaseSource.SlotPurchase:
                result = string.Format("buy_coins_slot_purchase_day_{0}_count_{1}", day, PurchaseCount);
                break;
            
            case PurchaseSource.LobbyPurchase:
                result = string.Format("buy_coins_lobby_purchase_day_{0}_count_{1}", day, PurchaseCount);
                break;

            case PurchaseSource.Dozer:
                result = string.Format("buy_dozer_coins_purchase_day_{0}_count_{1}", day, PurchaseCount);
                break;

            case PurchaseSource.Fruit:
                result = string.Format("buy_fruit_time_purchase_day_{0}_count_{1}", day, PurchaseCount);
                break;
            
            default:
                // Any source without a case throws instead of producing an event name.
                throw new ArgumentOutOfRangeException();
        }

        return result;
    }

    /// <summary>
    /// Compares against the SKU properties in order, and the first match wins. For example, the
    /// DozerCoins3 id yields 175. The fruit items yield 1 to 3, and an unmatched SKU yields 0.
    /// </summary>
    private int GetCoinsBySku(string sku)
    {
        if (sku == DozerCoins1)
            return 25;

        if (sku == DozerCoins2)
            return 75;

        if (sku == DozerCoins3)
            return 175;

        if (sku == DozerCoins4)
            return 400;
        
        if (sku == FruitTime1)
            return 1;

        if (sku == FruitTime2)
            return 2;

        if (sku == FruitTime3)
            return 3;

        return 0;
    }

    public string GetNativeSku(string sku)
    {
        // Returns its argument unchanged.
        return sku;
    }

    private void InitializePrices()
    {
        prices = new Dictionary<string, string>();

        prices[DozerCoins1] = "$0.99";
        prices[DozerCoins2] = "$1.99";
        prices[DozerCoins3] = "$2.99";
        prices[DozerCoins4] = "$4.99";

        prices[FruitTime1] = "$1.99";
        prices[FruitTime2] = "$2.99";
        prices[FruitTime3] = "$5.99";

        // Because GetNativeSku returns its input, the prefix adds nothing and the tier keys are
        // the bare names.
        var prefix = GetNativeSku(string.Empty);

        // Tier n in both tables is priced at n − 1 dollars plus 99 cents. For example, tier 10 is
        // "$9.99".
        prices[prefix + "special_tier_1"] = "$0.99";
        prices[prefix + "special_tier_2"] = "$1.99";
        prices[prefix + "special_tier_3"] = "$2.99";
        prices[prefix + "special_tier_4"] = "$3.99";
        prices[prefix + "special_tier_5"] = "$4.99";
        prices[prefix + "special_tier_6"] = "$5.99";
        prices[prefix + "special_tier_7"] = "$6.99";
        prices[prefix + "special_tier_8"] = "$7.99";
        prices[prefix + "special_tier_9"] = "$8.99";
        prices[prefix + "special_tier_10"] = "$9.99";
        prices[prefix + "special_tier_11"] = "$10.99";
        prices[prefix + "special_tier_12"] = "$11.99";
        prices[prefix + "special_tier_13"] = "$12.99";
        prices[prefix + "special_tier_14"] = "$13.99";
        prices[prefix + "special_tier_15"] = "$14.99";
        prices[prefix + "special_tier_16"] = "$15.99";
        prices[prefix + "special_tier_17"] = "$16.99";
        prices[prefix + "special_tier_18"] = "$17.99";
        prices[prefix + "special_tier_19"] = "$18.99";
        prices[prefix + "special_tier_20"] = "$19.99";
        prices[prefix + "special_tier_21"] = "$20.99";
        prices[prefix + "special_tier_22"] = "$21.99";
        prices[prefix + "special_tier_23"] = "$22.99";
        prices[prefix + "special_tier_24"] = "$23.99";
        prices[prefix + "special_tier_25"] = "$24.99";
        prices[prefix + "special_tier_26"] = "$25.99";
                
        prices[prefix + "regular_tier_1"] = "$0.99";
        prices[prefix + "regular_tier_2"] = "$1.99";
        prices[prefix + "regular_tier_3"] = "$2.99";
        prices[prefix + "regular_tier_4"] = "$3.99";
        prices[prefix + "regular_tier_5"] = "$4.99";
        prices[prefix + "regular_tier_6"] = "$5.99";
        prices[prefix + "regular_tier_7"] = "$6.99";
        prices[prefix + "regular_tier_8"] = "$7.99";
        prices[prefix + "regular_tier_9"] = "$8.99";
        prices[prefix + "regular_tier_10"] = "$9.99";
        prices[prefix + "regular_tier_11"] = "$10.99";
        prices[prefix + "regular_tier_12"] = "$11.99";
        prices[prefix + "regular_tier_13"] = "$12.99";
        prices[prefix + "regular_tier_14"] = "$13.99";
        prices[prefix + "regular_tier_15"] = "$14.99";
        prices[prefix + "regular_tier_16"] = "$15.99";
        prices[prefix + "regular_tier_17"] = "$16.99";
        prices[prefix + "regular_tier_18"] = "$17.99";
        prices[prefix + "regular_tier_19"] = "$18.99";
        prices[prefix + "regular_tier_20"] = "$19.99";
        prices[prefix + "regular_tier_21"] = "$20.99";
        prices[prefix + "regular_tier_22"] = "$21.99";
        prices[prefix + "regular_tier_23"] = "$22.99";
        prices[prefix + "regular_tier_24"] = "$23.99";
        prices[prefix + "regular_tier_25"] = "$24.99";
        prices[prefix + "regular_tier_26"] = "$25.99";
    }

    private void OnPurchaseError(PurchaseErrorArgs e)
    {
        // The handler is copied for the same reason as in OnPurchaseSucceeded.
        var handler = PurchaseError;
        if (handler != null)
        {
            handler(this, e);
        }
    }
}
