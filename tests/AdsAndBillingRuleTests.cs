using System;
using UnityEngine;
using Xunit;

// Issue 18, store/ads/REST rules: the points price tables, billing grants, AdCheck's gate and order, AdPolicy, OnFailed.
public class AdsAndBillingRuleTests {
    static GameState State => GameObjectHelper.Instance.gameState;
    static GameData.GameDataModel Data => GameData.Instance.data;

    static void OpenStore() {
        Fresh.MainMenu();
        Play.Tap("Container/Store");
        Play.Wait(1);
    }

    // Each pack sells at its price when the balance just covers it; one point less opens the insufficient pop instead.
    [Fact]
    public void PriceTablesAndTooFewPoints() {
        OpenStore();
        var table = new (string item, int amount, int price, Func<int> count)[] {
            ("SOLUTION", 1, 2500, () => Data.colorSolution), ("SOLUTION", 3, 6000, () => Data.colorSolution), ("SOLUTION", 5, 7500, () => Data.colorSolution),
            ("TRACKBACK", 1, 500, () => Data.trackback), ("TRACKBACK", 5, 2000, () => Data.trackback), ("TRACKBACK", 10, 3000, () => Data.trackback),
            ("SKIP", 1, 500, () => Data.skipArcade), ("SKIP", 5, 1750, () => Data.skipArcade), ("SKIP", 15, 3000, () => Data.skipArcade),
            ("TIME_EXTENDER", 1, 2000, () => Data.timeExtender), ("TIME_EXTENDER", 5, 7500, () => Data.timeExtender), ("TIME_EXTENDER", 10, 10000, () => Data.timeExtender) };
        foreach (var (item, amount, price, count) in table) {
            string button = "StoreObject/Store/" + item + "_" + amount;
            int before = count();
            Data.Balance = price;
            Play.Tap(button);
            Assert.Equal((item, amount, 0m, before + amount), (item, amount, Data.Balance, count()));
            Play.Wait(0.2f);
            Data.Balance = price - 1;
            Play.Tap(button);
            Assert.Equal((item, amount, GameState.INSUFPOP, price - 1m, before + amount), (item, amount, State, Data.Balance, count()));
            Play.Tap("InsufficientPop/Cancel");
            Assert.Equal(GameState.STORE, State);
            Play.Wait(1);
        }
        Assert.Empty(Engine.Errors);
    }

    // Unpaid, no product grants anything; paid, each grants its own goods (points after consumption), shown and saved.
    [Fact]
    public void BillingGrantsPerProductAndUnpaidNothing() {
        OpenStore();
        GameData.Instance.isArcadeSale = 1;  // the arcade pack's sale is on: its icon shows in the cash store
        GameData.Instance.arcadeSaleLimit = DateTime.Now.AddHours(1);
        Play.Tap("StoreObject/Store/CashStore");
        Play.Wait(1);
        var billing = AndroidInAppPurchaseManager.instance;
        string Goods() => Data.Balance + " " + Data.showAdvertisement + Data.pointDoubler + Data.timeExtenderMaster + Data.zenMode
            + " " + Data.colorSolution + Data.skipArcade + Data.timeExtender + " " + GameData.Instance.isArcadeSale
            + Data.achievement[24] + Data.achievement[25] + Data.achievement[40];
        void Buy(string button, string sku, bool paid) {
            if (sku == "arcade_pack") {
                Play.Tap("SaleIcon2");
                Assert.Equal(GameState.SALE, State);
            }
            if (paid) billing.MarkPaidForTest(sku);
            Play.Tap(button);
            Play.Wait(1);
        }
        var products = new[] { ("POINTS_5000", "5000_points"), ("POINTS_15000", "15000_points"), ("POINTS_25000", "25000_points"),
            ("POINTS_50000", "50000_points"), ("REMOVE_ADS", "remove_ads"), ("POINT_DOUBLER", "point_doubler"),
            ("TIME_EXTENDER_MASTER", "time_extender_master"), ("ZEN_MODE", "zen_mode"), ("SalePop/Buy", "arcade_pack") };
        string start = Goods();
        foreach (var (button, sku) in products) Buy(button.Contains("/") ? button : "StoreObject2/Store2/" + button, sku, false);
        Assert.Equal(start, Goods());

        decimal balance = Data.Balance;
        int solutions = Data.colorSolution, skips = Data.skipArcade, extenders = Data.timeExtender;
        foreach (var (button, sku) in products) Buy(button.Contains("/") ? button : "StoreObject2/Store2/" + button, sku, true);
        Assert.Equal(balance + 95000, Data.Balance);
        Assert.Equal((0, 1, 1, 1), (Data.showAdvertisement, Data.pointDoubler, Data.timeExtenderMaster, Data.zenMode));
        Assert.Equal((solutions + 1, skips + 1, extenders + 1, 2), (Data.colorSolution, Data.skipArcade, Data.timeExtender, GameData.Instance.isArcadeSale));
        Assert.Equal((1, 1, 1), (Data.achievement[24], Data.achievement[25], Data.achievement[40]));
        var look = Play.Look();
        foreach (var owned in new[] { "REMOVE_ADS", "POINT_DOUBLER", "TIME_EXTENDER_MASTER" })
            Assert.Contains(owned + "/PriceHolder/A: Purchased", look);
        Assert.True(GameObjectHelper.Instance.zenPurchased.activeSelf);
        Assert.Empty(Engine.Errors);

        string granted = Goods();
        GameScene.Boot();
        Play.Wait(3.5f);
        Assert.Equal(granted, Goods());
        Assert.Empty(Engine.Errors);
    }

    // AdCheck asks no network until (unit count or global time) and the stage minimum are reached, or on the main menu,
    // never with no-ads owned; then the first network in the list's order that has an ad and is past its cool-down shows;
    // Ogury is always taken first and on "not found" the rest of the list is tried.
    [Fact]
    public void AdCheckGateThenPriorityOrder() {
        Fresh.MainMenu();
        var ads = AdsController.Instance;
        var goh = GameObjectHelper.Instance;
        AdsType Check(int units, float time, int stages, bool menu, params int[] order) {
            Play.Wait(0.1f);
            goh.isMainMenu = menu;
            ads.GlobalAdUnitCounter = units;
            ads.GlobalAdTimer = time;
            ads.GlobalMinStageCounter = stages;
            return ads.AdCheck(order);
        }
        ChartboostSDK.Chartboost.MakeAdAvailableForTest();
        AdBuddizBinding.MakeAdAvailableForTest();
        ads.CBTimer = ads.AdBuddizTimer = 10000;
        int limit = ads.GlobalAdUnitLimit, min = ads.GlobalMinStageLimit;
        float time = ads.GlobalAdTime;
        Assert.Equal(AdsType.NONE, Check(limit - 1, time - 1, min, false, 4, 3));
        Assert.Equal(AdsType.NONE, Check(limit, time, min - 1, false, 4, 3));
        Assert.DoesNotContain(GA.Events, e => e.StartsWith("Ads:"));
        Assert.Equal(AdsType.Chartboost, Check(limit, 0, min, false, 4, 3));
        Assert.Equal(AdsType.AdBuddiz, Check(0, time, min, false, 4, 3));
        // AdBuddiz's ad is gone and Chartboost has a new one but is cooling down: none shows
        ChartboostSDK.Chartboost.MakeAdAvailableForTest();
        Assert.True(ads.CBTimer < ads.CBTime);
        Assert.Equal(AdsType.NONE, Check(limit, time, min, false, 4, 3));
        Assert.Contains("Ads:Failed:Auto", GA.Events);
        ads.CBTimer = 10000;
        Assert.Equal(AdsType.Chartboost, Check(0, 0, 0, true, 4));
        ChartboostSDK.Chartboost.MakeAdAvailableForTest();
        Data.showAdvertisement = 0;
        Assert.Equal(AdsType.NONE, Check(limit, time, min, true, 4));
        Data.showAdvertisement = 1;

        AdBuddizBinding.MakeAdAvailableForTest();
        ads.AdBuddizTimer = 10000;
        Assert.Equal(AdsType.Ogury, Check(0, 0, 0, true, 5, 4, 3));
        Assert.Equal(GameState.OGURY, goh.gameState);
        Play.Wait(0.1f);
        Assert.NotEqual(GameState.OGURY, goh.gameState);
        // Presage has none: the rest of the list, Chartboost still cooling down, then AdBuddiz
        Assert.Equal("Ads:Success:AdBuddiz:Main", GA.Events[GA.Events.Count - 1]);
        Assert.Empty(Engine.Errors);
    }

    // The free-points videos stop for the day once more than 20 were counted; a new day starts the count again.
    [Fact]
    public void DailyVideoLimit() {
        Fresh.MainMenu();
        var goh = GameObjectHelper.Instance;
        Data.lastAdDate = DateTime.Now;
        Data.AdsLimit = 20;
        Assert.True(goh.AdPolicy());
        Data.AdsLimit = 21;
        Assert.False(goh.AdPolicy());
        Data.lastAdDate = DateTime.Now.AddDays(-1);
        Assert.True(goh.AdPolicy());
        Assert.Equal(0, Data.AdsLimit);
        Assert.Empty(Engine.Errors);
    }

    // A failed request reports OnFailed once, whatever fails after it.
    [Fact]
    public void RestReportsFailureOnce() {
        Fresh.Boot();
        var req = new REST { endpoint = "/load", Method = HTTPMethod.GET, Timeout = 0 };
        var failures = new System.Collections.Generic.List<ConnectionFailedType>();
        req.OnFailed += (type, message) => failures.Add(type);
        req.SendAsync();
        Play.Wait(0.1f);
        req.AsyncFailed(ConnectionFailedType.NoConnection, "again");
        Assert.Single(failures);
        Assert.Empty(Engine.Errors);
    }
}
