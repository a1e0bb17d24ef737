/*
 * Drives PaymentManager on both Android stores through stub billing. Start builds the scene and
 * runs it for one second so the store can initialize. A paid purchase grants its SKU's coins, is
 * counted in memory and in player prefs, and writes an analytics line, while quitting on pause
 * stays blocked until the purchase completes. An unpaid purchase raises PurchaseError instead. The
 * other tests cover prices and how each store behaves when started offline.
 */
using UnityEngine;
using com.amazon.device.iap.cpt;
using Xunit;

public class PurchaseTests : SceneTest
{
    private static PaymentManager Start(AndroidPlatform platform)
    {
        Scene.Build(platform);
        Scene.Run(1);

        return PaymentManager.Instance;
    }

    [Theory]
    [InlineData(AndroidPlatform.Google)]
    [InlineData(AndroidPlatform.Amazon)]
    public void PaidPurchaseGivesTheCoinsOfItsSku(AndroidPlatform platform)
    {
        var payment = Start(platform);
        // Both stubs are set so the same body works on either platform.
        AndroidInAppPurchaseManager.instance.Paid = true;
        AmazonIapV2Impl.Instance.Paid = true;
        PurchaseArgs purchase = null;
        payment.PurchaseSucceeded += (sender, e) => purchase = e;

        payment.Purchase(payment.DozerCoins3, PurchaseSource.Dozer);
        // While the purchase is pending, CanQuitOnPause stays false; it comes back once the result
        // arrives during the next second.
        Assert.False(ApplicationManager.CanQuitOnPause);
        Scene.Run(1);

        Assert.True(ApplicationManager.CanQuitOnPause);
        Assert.Equal(175, purchase.Coins);
        Assert.Equal("dozer_coins_3", purchase.ProductId);
        Assert.Equal(1, payment.PurchaseCount);
        Assert.Equal(1, PlayerPrefs.GetInt("PurchaseCount", 0));
        // The event name includes the purchase count of 1, followed by the currency, price and
        // SKU.
        Assert.Contains("Analytic purchase buy_dozer_coins_purchase_day_1_count_1 USD $2.99 dozer_coins_3", Log.ToString());
    }

    [Theory]
    [InlineData(AndroidPlatform.Google)]
    [InlineData(AndroidPlatform.Amazon)]
    public void UnpaidPurchaseRaisesPurchaseError(AndroidPlatform platform)
    {
        var payment = Start(platform);
        PurchaseErrorArgs error = null;
        payment.PurchaseError += (sender, e) => error = e;
        payment.PurchaseSucceeded += (sender, e) => Assert.Fail("an unpaid purchase succeeded");

        payment.Purchase(payment.FruitTime1, PurchaseSource.Fruit);
        Scene.Run(1);

        Assert.Equal("fruit_time_1", error.ProductId);
        Assert.Equal(0, payment.PurchaseCount);
        Assert.True(ApplicationManager.CanQuitOnPause);
    }

    [Fact]
    public void GoogleBillingThatCannotConnectLeavesTheStoreUninitialized()
    {
        Scene.Build(AndroidPlatform.Google);
        // Going offline before the first run makes the Google billing connection fail and log an
        // error event.
        Application.internetReachability = NetworkReachability.NotReachable;
        Scene.Run(1);

        Assert.False(PaymentManager.Instance.IsInitialized);
        Assert.Contains("Analytic event Error during billing connection", Log.ToString());
    }

    [Fact]
    public void PricesComeFromTheStoreListingAndTheUsdTable()
    {
        var payment = Start(AndroidPlatform.Google);

        Assert.True(payment.IsInitialized);
        Assert.Equal("$4.99", payment.GetProductPriceById("dozer_coins_4"));
        // A SKU missing from the store listing gives an empty price. The USD table still prices
        // it, and an unknown SKU gives a message.
        Assert.Equal("", payment.GetProductPriceById("special_tier_1"));
        Assert.Equal("$12.99", payment.GetProductPriceById_Usd("special_tier_13"));
        Assert.Equal("Unknown product", payment.GetProductPriceById_Usd("gold_bar"));
    }

    [Fact]
    public void AmazonStartedOfflineInitializesOnceTheNetworkIsBack()
    {
        Scene.Build(AndroidPlatform.Amazon);
        Application.internetReachability = NetworkReachability.NotReachable;
        Scene.Run(1);
        Assert.False(PaymentManager.Instance.IsInitialized);

        // Amazon initializes once the network returns, with no new Build.
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Scene.Run(1);

        Assert.True(PaymentManager.Instance.IsInitialized);
        Assert.Equal("$0.99", PaymentManager.Instance.GetProductPriceById("dozer_coins_1"));
    }
}
