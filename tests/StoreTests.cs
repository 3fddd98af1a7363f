using System;
using System.IO;
using UnityEngine;
using Xunit;

// Jobs 14-18: the item store, the cash store, sales and pop-ups, free points, interstitials (with the server's settings).
public class StoreTests {
    static GameState State => GameObjectHelper.Instance.gameState;
    static GameData.GameDataModel Data => GameData.Instance.data;

    static string Prefs() => Path.Combine(Path.GetTempPath(), "store-" + Guid.NewGuid() + ".json");

    // the same save read again, as on the next start
    static GameData.GameDataModel Reloaded() {
        GameScene.Boot();
        Play.Wait(3.5f);
        return Data;
    }

    static string Source([System.Runtime.CompilerServices.CallerFilePath] string path = null) => path;

    // an arcade run, quit from the pause menu: the run ends and its score board follows
    static void ArcadeRun() {
        Play.Tap("PlayZ");
        Play.Wait(5);
        Play.Key("Escape");
        Play.Wait(1);
        Play.Tap("InGame/OptionBox/Quit");
        Play.Wait(1);
        Play.Tap("InGame/ConfirmBox/Yes");
        Play.Wait(8);
    }

    static void Store() {
        Play.Tap("Container/Store");
        Play.Wait(1);
        Assert.Equal(GameState.STORE, State);
    }

    // Job 14: a pack bought with points (price taken, items added, labels and "+N" shown, saved); an amount not sold does
    // nothing; too few points open the insufficient pop, which closes back to the store; the store closes.
    [Fact]
    public void ItemStoreBuysWithPoints() {
        Fresh.MainMenu();
        Data.Balance = 3000;
        int trackback = Data.trackback, solutions = Data.colorSolution;
        Store();
        Assert.Contains("StoreObject/Store/Balance: [ffb628]3,000", Play.Look());

        Play.Tap("StoreObject/Store/TRACKBACK_5");
        Assert.Equal(1000m, Data.Balance);
        Assert.Equal(trackback + 5, Data.trackback);
        var look = Play.Look();
        Assert.Contains("PlusOne(Clone): [ffb628]+5", look);
        Assert.Contains("StoreObject/Store/Balance: [ffb628]1,000", look);
        Assert.Contains("StoreObject/Store/TrackbackCount: " + Data.trackback, look);

        Play.Tap("PurchaseItem", "item=SOLUTION", "Amount=2");
        Play.Tap("StoreObject/Store/SOLUTION_1");
        Assert.Equal(GameState.INSUFPOP, State);
        Assert.Equal(1000m, Data.Balance);
        Assert.Equal(solutions, Data.colorSolution);
        Play.Wait(1);
        Play.Tap("InsufficientPop/Cancel");
        Play.Wait(1);
        Assert.Equal(GameState.STORE, State);
        Play.Tap("StoreObject/Store/Close");
        Play.Wait(1);
        Assert.Equal(GameState.MAINMENU, State);
        Assert.Empty(Engine.Errors);

        var saved = Reloaded();
        Assert.Equal(1000m, saved.Balance);
        Assert.Equal(trackback + 5, saved.trackback);
        Assert.Empty(Engine.Errors);
    }

    // Job 15 (and issue 7): a money product reaches billing and comes back unpaid; a product the test marks paid is granted
    // and shown as owned; on a new install, restore grants the owned one again.
    [Fact]
    public void CashStoreBuysOnlyWhatIsPaidAndRestores() {
        Fresh.MainMenu();
        Store();
        Play.Tap("StoreObject/Store/CashStore");
        Play.Wait(1);
        Assert.Equal(GameState.STORECASH, State);
        Play.Tap("StoreObject2/Store2/REMOVE_ADS");
        Assert.Contains("Store:Clicked:remove_ads", GA.Events);
        Assert.Contains("Error/Label: Purchase failed:", Play.Look());
        Assert.Equal(1, Data.showAdvertisement);

        AndroidInAppPurchaseManager.instance.MarkPaidForTest("remove_ads");
        Play.Wait(1);
        Play.Tap("StoreObject2/Store2/REMOVE_ADS");
        Assert.Equal(0, Data.showAdvertisement);
        Assert.Contains("REMOVE_ADS/PriceHolder/A: Purchased", Play.Look());
        Assert.False(GameObjectHelper.Instance.IAPCollider[0].enabled);

        // the same Google account on a new install: the billing stand-in keeps its inventory
        Engine.PrefsPath = Prefs();
        GameScene.Boot();
        Play.Wait(3.5f);
        Play.Tap("Title");
        Play.Wait(1);
        Assert.Equal(1, Data.showAdvertisement);
        Store();
        Play.Tap("StoreObject/Store/CashStore");
        Play.Wait(1);
        Play.Tap("StoreObject2/Store2/Restore");
        Play.Wait(0.5f);
        Assert.Equal(0, Data.showAdvertisement);
        Assert.Contains("REMOVE_ADS/PriceHolder/A: Purchased", Play.Look());
        Play.Tap("StoreObject2/Store2/Back");
        Play.Wait(1);
        Assert.Equal(GameState.STORE, State);
        Assert.Empty(Engine.Errors);
    }

    // Job 16: the store's no-ads and double-points pops; after arcade runs, the point doubler offer, then the arcade pack
    // offer with its countdown; the starter pack icon; each closes back to where it came from; the countdown ends the sale.
    [Fact]
    public void SalesAndPopUpsCloseBackToTheirState() {
        Fresh.MainMenu();
        Store();
        Play.Tap("StoreObject/Store/CashStore");
        Play.Wait(1);
        foreach (var info in new[] { "NoAdsInfo", "DoublePointInfo" }) {
            Play.Tap("StoreObject2/Store2/" + info);
            Assert.Equal(GameState.PopUp, State);
            Play.Tap((info == "NoAdsInfo" ? "NoAdsPop" : "DoublePointPop") + "/Close");
            Assert.Equal(GameState.STORECASH, State);
        }
        Play.Tap("StoreObject2/Store2/Back");
        Play.Wait(1);
        Play.Tap("StoreObject/Store/Close");
        Play.Wait(1);
        Assert.Equal(GameState.MAINMENU, State);

        PlayerPrefs.SetInt("arcadeTutorial", 1);
        GameData.Instance.arcadeTutorial = 1;
        Data.dataYou[0].Score = 300;
        Data.timeExtenderUsage = 3;
        Data.solutionUsage = Data.skipUsage = 1;
        Play.Tap("Container/Arcade");
        Play.Wait(2);
        ArcadeRun();
        Assert.Equal(GameState.SALEDOUBLER, State);
        Play.Tap("SalePointDoubler/Cancel");
        Assert.Equal(GameState.ARCADESCOREBOARD, State);

        Play.Tap("ArcadeScoreboard/Leaderboard");
        Play.Wait(2);
        Play.Tap("BackButton");
        Play.Wait(2);
        Assert.Equal(GameState.ARCADEHOME, State);
        ArcadeRun();
        Assert.Equal(GameState.SALE, State);
        Assert.Equal(1, GameData.Instance.isArcadeSale);
        Assert.Matches(@"SalePop/Time: 7[01]:[0-5]\d:[0-5]\d", Play.Look());
        Play.Tap("SalePop/Cancel");
        Play.Wait(1.5f);
        Assert.Equal(GameState.ARCADESCOREBOARD, State);
        Play.Tap("SaleIcon");
        Assert.Equal(GameState.SALE, State);
        Play.Tap("SalePop/Cancel");
        Play.Wait(1.5f);
        Assert.Equal(GameState.ARCADESCOREBOARD, State);
        Assert.Matches(@"SaleIcon/Time: 7[01]:", Play.Look());

        GameData.Instance.arcadeSaleLimit = DateTime.Now;
        Play.Wait(1.1f);
        Assert.Equal(2, GameData.Instance.isArcadeSale);
        Assert.Equal(2, PlayerPrefs.GetInt("isArcadeSale"));
        Assert.DoesNotContain("SaleIcon/", Play.Look());
        Assert.Empty(Engine.Errors);
    }

    // Job 17: no network has a video: the "no video" notice; a video the test makes available plays to its end and pays
    // 500 points, saved; past the daily limit the limit notice shows instead.
    [Fact]
    public void FreePointsForAVideo() {
        Fresh.MainMenu();
        Store();
        Play.Tap("StoreObject/Store/FreePoints");
        Play.Wait(0.2f);
        Assert.Contains("SimpleNotif/Text: Currently there are no video available.", Play.Look());
        Assert.Equal("VirtualCurrency1", AdsController.Instance.oguryAdLocation);
        Assert.Equal(0m, Data.Balance);
        Assert.Equal(GameState.STORE, State);

        Vungle.MakeAdAvailableForTest();
        Play.Wait(1);
        Play.Tap("StoreObject/Store/FreePoints");
        Play.Wait(0.2f);
        Assert.Equal(500m, Data.Balance);
        Assert.Contains("StoreObject/Store/Balance: [ffb628]500", Play.Look());
        Play.Tap("NotifPop/Close");
        Assert.Equal(GameState.STORE, State);

        Data.AdsLimit = 21;
        Play.Wait(1);
        Play.Tap("StoreObject/Store/FreePoints");
        Assert.Contains("SimpleNotif/Text: You have reached maximum limit of daily free gifts.", Play.Look());
        Assert.Empty(Engine.Errors);
        Assert.Equal(500m, Reloaded().Balance);
    }

    // Job 18 (and issue 6): the ad settings come from the server stand-in through REST, RESTBehaviour, WebAsync and Loom;
    // with them AdCheck's gate opens after one arcade run and walks the server's list (no Ogury), and again on the way
    // back to the menu; no network has an ad, so none shows.
    [Fact]
    public void InterstitialsFollowTheServersSettings() {
        var server = Fresh.Server("{\"p1\":[4,3,0,1,2],\"p2\":[1,2],\"t\":[30,350,1200,30,30],\"f\":[0,0,0,0,0],\"o\":[250,1,1]}");
        try {
            Fresh.MainMenu();
            var ads = AdsController.Instance;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (ads.GlobalAdUnitLimit != 1 && clock.Elapsed.TotalSeconds < 20) Engine.Step();
            Assert.Equal(new[] { 4, 3, 0, 1, 2 }, ads.settings.p1);
            Assert.Equal((250f, 1, 1), (ads.GlobalAdTime, ads.GlobalMinStageLimit, ads.GlobalAdUnitLimit));

            PlayerPrefs.SetInt("arcadeTutorial", 1);
            GameData.Instance.arcadeTutorial = 1;
            Play.Tap("Container/Arcade");
            Play.Wait(2);
            ArcadeRun();
            Assert.Equal(GameState.ARCADESCOREBOARD, State);
            Assert.Contains("Ads:Failed:Auto", GA.Events);
            Assert.Empty(ads.oguryCut);
            Play.Tap("ArcadeScoreboard/Leaderboard");
            Play.Wait(2);
            Play.Tap("BackButton");
            Play.Wait(2);
            Play.Tap("BackButton");
            Play.Wait(2);
            Assert.Equal(GameState.MAINMENU, State);
            Assert.Contains("Ads:Failed:Main", GA.Events);
            Assert.DoesNotContain(GA.Events, e => e.StartsWith("Ads:Success"));
            Assert.Empty(Engine.Errors);
        } finally {
            server.Kill();
            server.WaitForExit();
        }
    }
}
