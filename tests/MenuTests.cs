/*
 * Runs the menu-side xunit checks of the game. Each test boots the game, often from a temporary
 * save written by Prefs, then drives it with Play taps, key presses and waits. After each step it
 * asserts the resulting GameState, the text on screen, PlayerPrefs and the saved data. Step and
 * its Back and Tap shorthands pair one action with a wait and a state check, so a navigation chain
 * fails at the first screen that differs. Saved decrypts the stored save so tests see what was
 * written, and Printed captures console output for log checks. Most tests end by asserting
 * Engine.Errors is empty, so an error logged mid-run still fails them.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using LitJson;
using UnityEngine;
using Xunit;

// Jobs 19-26 and 28: achievements, leaderboard, social, credits, sound, back key, cloud save and push, debug keys, restart.
public class MenuTests {
    /// <summary>
    /// This is read again on every use rather than cached. After a reboot (as in Job28) H therefore
    /// gives the helper of the new scene, which is what Assert.NotSame there relies on.
    /// </summary>
    static GameObjectHelper H { get { return GameObjectHelper.Instance; } }
    static GameData.GameDataModel D { get { return GameData.Instance.data; } }

    // a save file holding these PlayerPrefs (JSON members), as an earlier run left them
    public static string Prefs(string ints, string strings = "") {
        // A new GUID per call gives every test its own file, so saves written by different tests
        // never collide.
        var path = Path.Combine(Path.GetTempPath(), "menu-" + Guid.NewGuid() + ".json");
        // The arguments are pasted inside the braces as raw JSON members. Callers pass quoted
        // pairs such as "arcadeUnlocked":1, separated by commas. The floats object is always
        // empty.
        File.WriteAllText(path, "{\"ints\":{" + ints + "},\"floats\":{},\"strings\":{" + strings + "}}");
        return path;
    }

    /// <summary>
    /// The one-second wait after the title tap gives the main menu time to open before the caller's
    /// first step.
    /// </summary>
    internal static void MainMenu(string prefs) {
        Fresh.Boot(prefs);
        Play.Tap("Title");
        Play.Wait(1);
    }

    internal static void ArcadeHome() {
        // This save has both arcade flags set. The Arcade tap is expected to land on ARCADEHOME
        // within five seconds, and the assert stops the calling test at once if it does not.
        MainMenu(Prefs("\"arcadeUnlocked\":1,\"arcadeTutorial\":1"));
        Play.Tap("Arcade");
        Play.Wait(5);
        Assert.Equal(GameState.ARCADEHOME, H.gameState);
    }

    // what the game printed (Debug.Log, messages, dialogs) while a runs
    public static string Printed(Action a) {
        // The previous writer is restored in finally. An assert that fails inside a therefore
        // still leaves the console as later tests expect.
        var before = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        try { a(); } finally { Console.SetOut(before); }
        return w.ToString();
    }

    // the save as PlayerPrefs hold it: AES with the key and IV stored beside it
    public static GameData.GameDataModel Saved() {
        // The base64 strings under data, bonus and power are passed as ciphertext, key and IV, in
        // that order. The decrypted text is JSON, read back into a GameDataModel.
        Func<string, byte[]> b = k => Convert.FromBase64String(PlayerPrefs.GetString(k));
        return JsonMapper.ToObject<GameData.GameDataModel>(AesExample.DecryptStringFromBytes_Aes(b("data"), b("bonus"), b("power")));
    }

    /// <summary>
    /// The action runs first, then game time advances by wait seconds before the state is read, so
    /// wait must cover any transition the action starts.
    /// </summary>
    static void Step(Action a, float wait, GameState expected) {
        a();
        Play.Wait(wait);
        Assert.Equal(expected, H.gameState);
    }

    /// <summary>
    /// Escape is the key Unity reports for the Android back button.
    /// </summary>
    static void Back(float wait, GameState expected) { Step(() => Play.Key("Escape"), wait, expected); }

    static void Tap(string target, float wait, GameState expected) { Step(() => Play.Tap(target), wait, expected); }

    [Fact]
    public void Job19_AchievementsPanelPopupSaveAndSync() {
        var prefs = Prefs("");
        MainMenu(prefs);
        Tap("Achievements", 2, GameState.ACHIEVEMENT);
        Assert.Contains("AchievementContainer/Row5/Name: Orion", Play.Look());
        Assert.Contains("AchievementContainer/Row0/Name: Hidden", Play.Look());
        // Printed wraps only this tap, so the check sees just the log that the tap produced.
        Assert.Contains("[Google Play] achievements:", Printed(() => Play.Tap("AchievementContainer/GooglePlay")));
        Tap("CloseAchievements", 2, GameState.MAINMENU);
        Tap("Achievements", 2, GameState.ACHIEVEMENT);
        Back(2, GameState.MAINMENU);

        // offline, an unlock shows its pop-up and is saved
        GooglePlayConnection.instance.disconnect();
        Tap("Credits", 1.6f, GameState.CREDITS);
        Assert.Contains("AchievementPopup/Name: Discovery", Play.Look());
        Assert.Equal(1, Saved().achievement[0]);
        Assert.Equal("icon-achievement", Achievement.Instance.UIIcon[0].spriteName);
        // The extra three seconds let the pop-up finish and leave the screen before the next
        // check.
        Play.Wait(3);
        Assert.DoesNotContain("AchievementPopup", Play.Look());
        Assert.Equal(1, GooglePlayManager.instance.GetAchievement("YOUR_ACHIEVEMENT_ID_5").state.value); // not sent
        Assert.Empty(Engine.Errors);

        // next start: on connect the local unlock goes up, Google's unlock and skip steps come down
        PluginStubs.Reset();
        // The Google-side unlock of ID_5 and seven steps on ID_26 are set up before
        // GameScene.Boot, so they are already there when the restarted game syncs. They are
        // expected to arrive as achievement 5, with its name and icon, and as skipUsage 7.
        GooglePlayManager.instance.UnlockAchievementById("YOUR_ACHIEVEMENT_ID_5");
        GooglePlayManager.instance.incrementAchievementById("YOUR_ACHIEVEMENT_ID_26", 7);
        GameScene.Boot();
        Play.Wait(3.5f);
        Assert.Equal(0, GooglePlayManager.instance.GetAchievement("YOUR_ACHIEVEMENT_ID_0").state.value);
        Assert.Equal(1, D.achievement[5]);
        Assert.Equal("Orion", Achievement.Instance.UIRealName[5].text);
        Assert.Equal("icon-achievement", Achievement.Instance.UIIcon[5].spriteName);
        Assert.Equal(7, D.skipUsage);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job20_LeaderboardFromHomeAndResultBoard() {
        MainMenu(Prefs("\"arcadeUnlocked\":1,\"arcadeTutorial\":1"));
        // Of the two submitted scores, the home best shows the higher one, 1500, with a thousands
        // separator: "1,500".
        Leaderboard.submitScore(1500);
        Leaderboard.submitScore(900);
        Tap("Arcade", 5, GameState.ARCADEHOME);
        Assert.Equal("1,500", H.bestScore.text);

        Tap("ArcadePanel/StoreAndSocial/Leaderboard", 2, GameState.ARCADELEADERBOARD);
        var look = Play.Look();
        Assert.Contains("Grid/Row0/name: You", look);
        Assert.Contains("Grid/Row0/score: 1,500", look);
        Assert.Contains("Grid/Row1/score: 900", look);
        // the Google tab: its board comes from the Google Play stand-in; the Facebook one is empty until connected
        var glow = GameObject.Find("LeaderboardContainer/Tabs/Glow").GetComponent<UISprite>();
        Play.Tap("LeaderboardContainer/Google");
        // The glow's x position and width are compared as one tuple: on the Google tab it sits at
        // x 0 with a width of 225.
        Assert.Equal((0f, 225), (glow.transform.localPosition.x, glow.width));
        Assert.Contains("Grid/Row0/name: Local Player", Play.Look());
        Assert.Contains("Grid/Row0/score: 1,500", Play.Look());
        Play.Tap("LeaderboardContainer/Facebook");
        // On the Facebook tab the same glow sprite is expected to be filled and inverted.
        Assert.True(glow.invert && glow.type == UISprite.Type.Filled);
        Assert.True(H.emptyFBLeaderboard.activeSelf);
        Assert.False(H.leaderboardGrid.activeSelf);
        Play.Tap("LeaderboardContainer/You");
        Tap("BackButton", 3, GameState.ARCADEHOME);

        // from the result board of a run (quit at once; back there opens the board): back goes home
        Play.Tap("PlayZ");
        Play.Wait(4);
        Back(1, GameState.OPTION);
        Tap("OptionBox/Quit", 1, GameState.CONFIRM_OPTION);
        Tap("ConfirmBox/Yes", 6, GameState.ARCADESCOREBOARD);
        // F2 is one of the debug keys from Job26 and opens the high-score notice. Backing out
        // returns to the score board, and the next back opens the leaderboard, not home.
        Step(() => Play.Key("F2"), 1, GameState.NOTIFARCADEHIGHSCORE);
        Back(1, GameState.ARCADESCOREBOARD);
        Back(2, GameState.ARCADELEADERBOARD);
        // The top row is still 1,500, because the quit run did not replace the best score.
        Assert.Contains("Grid/Row0/score: 1,500", Play.Look());
        Tap("BackButton", 3, GameState.ARCADEHOME);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job21_SocialConnectFriendsScoresDisconnectShare() {
        // The server process is killed in finally, and the test waits for it to exit, so a failed
        // assert never leaves it running for the next test.
        var server = Fresh.Server();
        try {
            ArcadeHome();
            Tap("Tutorial", 2, GameState.ARCADETUTORIAL);
            Back(2, GameState.ARCADEHOME);
            Tap("Social", 1, GameState.SOCIAL);
            // One tap logs in to Facebook. Within the half-second wait, the login also unlocks
            // achievement 39 and saves isFBConnected as 1 along with the player's name.
            Tap("SocialContainer/Facebook", 0.5f, GameState.SOCIAL);
            Assert.True(SPFacebook.instance.IsLoggedIn);
            Assert.Equal("icon-facebook-disconnect", H.fbSprite.spriteName);
            Assert.Equal(1, D.achievement[39]);
            Assert.Equal(1, Saved().isFBConnected);
            Assert.Equal("Local Player", Saved().facebookName);
            Back(1, GameState.ARCADEHOME);

            // friends' scores come from the server: the player's own run, and a friend's (the stand-in has no friends: the test adds one)
            var friend = new REST { endpoint = "/score", Method = HTTPMethod.POST };
            friend.Payload["data"] = new System.Collections.Hashtable { { "id", 100000000000002L }, { "score", 800 } };
            friend.Send();
            SPFacebook.instance.friendsIds.Add("100000000000002");
            Leaderboard.submitScore(1200);
            Play.Wait(1);
            Tap("ArcadePanel/StoreAndSocial/Leaderboard", 2, GameState.ARCADELEADERBOARD);
            Play.Tap("LeaderboardContainer/Facebook");
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (D.dataFacebookAllTime[1].Score == 0 && clock.Elapsed.TotalSeconds < 10) Engine.Step();
            var look = Play.Look();
            Assert.Contains("Grid/Row0/name: Local Player", look);
            Assert.Contains("Grid/Row0/score: 1,200", look);
            // The friend's row shows "-" as its name, with the 800 posted above as its score.
            Assert.Contains("Grid/Row1/name: -", look);
            Assert.Contains("Grid/Row1/score: 800", look);

            // disconnect from the leaderboard's social panel: the Facebook board shows its empty state
            Tap("Social", 1, GameState.SOCIAL);
            Tap("SocialContainer/Facebook", 0.5f, GameState.SOCIAL);
            Assert.False(SPFacebook.instance.IsLoggedIn);
            Assert.Equal("icon-facebook-connect", H.fbSprite.spriteName);
            // Disconnecting saves isFBConnected as 2, unlike the 1 saved on connect.
            Assert.Equal(2, Saved().isFBConnected);
            Assert.False(H.leaderboardGrid.activeSelf);
            Assert.True(H.emptyFBLeaderboard.activeSelf);
            // The first Google tap disconnects and saves googleManualConnect as 1; the second tap
            // connects again.
            Tap("SocialContainer/Google", 0.5f, GameState.SOCIAL);
            Assert.False(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED);
            Assert.Equal(1, Saved().googleManualConnect);
            Tap("SocialContainer/Google", 0.5f, GameState.SOCIAL);
            Assert.True(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED);
            // Back from SOCIAL returns to the leaderboard it was opened from, then home, then the
            // main menu.
            Back(1, GameState.ARCADELEADERBOARD);
            Back(3, GameState.ARCADEHOME);
            Back(3, GameState.MAINMENU);

            // sharing the high score: the pop-ups leave the picture and come back after the post
            Step(() => Play.Key("F2"), 1, GameState.NOTIFARCADEHIGHSCORE);
            // The notice's position is saved here so the check after both shares can confirm it
            // came back to the same place.
            var at = H.NotifHighScore.transform.localPosition;
            Play.Tap("NotifHighScore/Facebook");
            Play.Tap("NotifHighScore/Twitter");
            // Both networks received "My arcade score". The unchanged position and the social
            // container's alpha of 1 show that both pop-ups are back in view.
            Assert.Contains("My arcade score", SPFacebook.instance.Posts);
            Assert.Contains("My arcade score", SPTwitter.instance.Posts);
            Assert.Equal(at, H.NotifHighScore.transform.localPosition);
            Assert.Equal(1f, H.containerSocial.alpha);
            Assert.Empty(Engine.Errors);
        } finally {
            server.Kill();
            server.WaitForExit();
        }
    }

    [Fact]
    public void Job22_CreditsOpenAndClose() {
        MainMenu(Prefs(""));
        Tap("Credits", 1.6f, GameState.CREDITS);
        Assert.Contains("CreditContainer1/Label: Credits", Play.Look());
        // Opening the credits unlocks the CREDIT achievement, while the ID_0 record on the Google
        // side stays at 0.
        Assert.Equal(1, D.achievement[AchievementType.CREDIT]);
        Assert.Equal(0, GooglePlayManager.instance.GetAchievement("YOUR_ACHIEVEMENT_ID_0").state.value);
        Tap("CloseCredits", 1, GameState.MAINMENU);
        Assert.Contains("Container/Credits/Label: Credits", Play.Look());
        Tap("Credits", 1.6f, GameState.CREDITS);
        Back(1, GameState.MAINMENU);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job23_SoundButtonAndMutedNextStart() {
        MainMenu(Prefs(""));
        Assert.False(H.music.mute);
        Play.Tap("MusicButton");
        Assert.True(H.music.mute);
        Assert.Equal("icon-no-music", H.musicIcon.spriteName);
        Play.Tap("MusicButton");
        Assert.False(H.music.mute);
        Assert.Equal("icon-music", H.musicIcon.spriteName);
        Assert.Equal(1, PlayerPrefs.GetInt("music"));
        // The third tap leaves the music muted for the restart below.
        Play.Tap("MusicButton");
        Assert.False(H.sound.mute);
        Play.Tap("SoundButton");
        Assert.True(H.sound.mute);
        Assert.Equal("icon-no-sound", H.soundIcon.spriteName);
        // The sound pref is 0 while muted and 1 when the sound is on again.
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Play.Tap("SoundButton");
        Assert.False(H.sound.mute);
        Assert.Equal("icon-sound", H.soundIcon.spriteName);
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        // Sound is also left muted, so the reboot below must restore both mutes.
        Play.Tap("SoundButton");

        // The scene reboots without a new save file. Both mutes and their icons must come back,
        // and the sound source must be disabled as well as muted.
        GameScene.Boot();
        Play.Wait(3.5f);
        Assert.True(H.sound.mute && !H.sound.enabled);
        Assert.Equal("icon-no-sound", H.soundIcon.spriteName);
        Assert.True(H.music.mute);
        Assert.Equal("icon-no-music", H.musicIcon.spriteName);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job24_BackKeyQuitDialogAndRatePrompt() {
        // remindRate is stored one minute in the past, in DateTime's default string form, so the
        // rate prompt is due from the start. The PlayerPrefs check further down expects that same
        // form when the game writes the date back.
        Fresh.Boot(Prefs("", "\"remindRate\":\"" + DateTime.Now.AddMinutes(-1) + "\""));
        // Back on the title opens the quit dialog, and the state stays TITLE. Answering no must
        // leave QuitRequested false.
        Back(0.1f, GameState.TITLE);
        Assert.Single(AndroidDialog.Open);
        Play.Answer(false);
        Play.Wait(0.5f);
        Assert.False(Engine.QuitRequested);
        Tap("Title", 1, GameState.MAINMENU);

        Tap("Credits", 1.6f, GameState.CREDITS);
        Back(1, GameState.MAINMENU);
        Tap("Achievements", 2, GameState.ACHIEVEMENT);
        Back(2, GameState.MAINMENU);
        // Each store pop-up backs out to the screen it was opened from. The sale pop-ups shown by
        // code back out to the store or main menu beneath them.
        Tap("Container/Store", 1, GameState.STORE);
        Tap("Store/CashStore", 1, GameState.STORECASH);
        Tap("NoAdsInfo", 1, GameState.PopUp);
        Back(1, GameState.STORECASH);
        Back(1, GameState.STORE);
        Tap("SOLUTION_1", 1, GameState.INSUFPOP);
        Back(1, GameState.STORE);
        Step(() => H.ShowSalePop(true), 1, GameState.SALE);
        Back(1, GameState.STORE);
        Back(1, GameState.MAINMENU);
        H.ShowSalePointDoublerPop(true);
        Back(1, GameState.MAINMENU);

        Tap("Zen", 3, GameState.ZENHOME);
        Back(3, GameState.MAINMENU);
        // (the arcade states' back keys: jobs 20 and 21)

        Classic.OpenSet(1);
        Assert.Equal(GameState.STAGE_SELECTION, H.gameState);
        Classic.PlayStage(0);
        Back(1, GameState.OPTION);
        Back(1, GameState.IN_GAME);
        Back(1, GameState.OPTION);
        Tap("OptionBox/Quit", 1, GameState.CONFIRM_OPTION);
        Back(1, GameState.OPTION);
        Back(1, GameState.IN_GAME);

        // the stage is cleared: the rate prompt is due; no asks again a day later
        Classic.Solve();
        Play.Wait(4);
        Assert.Equal(GameState.SCOREBOARD, H.gameState);
        Assert.Single(AndroidDialog.Open);
        Play.Answer(false);
        Assert.InRange((GameData.Instance.remindRate - DateTime.Now.AddDays(1)).TotalMinutes, -1, 1);
        Assert.Equal(GameData.Instance.remindRate.ToString(), PlayerPrefs.GetString("remindRate"));
        Assert.False(H.RateUs());
        Step(() => H.ShowNotifArcadePop(true), 1, GameState.NOTIFARCADE);
        Back(1, GameState.SCOREBOARD);
        // The longer waits cover the screen changes from the score board to stage selection, set
        // selection and the main menu.
        Back(4, GameState.STAGE_SELECTION);
        Back(3, GameState.SET_SELECTION);
        Back(3, GameState.MAINMENU);

        // a day later yes opens the store page; then quit from the main menu
        GameData.Instance.remindRate = DateTime.Now.AddMinutes(-1);
        Assert.True(H.RateUs());
        var printed = Printed(() => Play.Answer(true));
        // Yes prints the store page link and sets isRate to 1. After that, RateUs stays false even
        // though the date has passed.
        Assert.Contains("[Rating page] market://details?id=", printed);
        Assert.Equal(1, PlayerPrefs.GetInt("isRate"));
        Assert.False(H.RateUs());
        // Back on the main menu opens the quit dialog, and this time yes sets QuitRequested.
        Back(0.1f, GameState.MAINMENU);
        Play.Answer(true);
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job25_CloudSaveTestAndPushMessages() {
        // Registration for push messages is logged during boot, so Printed wraps the whole
        // MainMenu call.
        var printed = Printed(() => MainMenu(Prefs("")));
        Assert.Contains("[Message] Regstred: GCM REG ID: local-gcm-registration", printed);
        GoogleCloudMessageService.instance.lastMessage = "New puzzles";
        // lastMessage is set before the loaded event is dispatched. The short wait inside Printed
        // gives the game time to log it.
        printed = Printed(() => { GoogleCloudMessageService.instance.dispatch("cloud_message_loaded"); Play.Wait(0.1f); });
        Assert.Contains("[Message] Message Loaded: Last GCM Message: New puzzles", printed);

        printed = Printed(() => Play.Tap("TestSave"));
        Assert.Contains("State Updateds: STATUS_OK\n State ID: 0\n State Data: 0", printed);
        // The isLoad=true argument makes TestSave load instead of save. Both paths report state
        // key 0 with data 0.
        printed = Printed(() => Play.Tap("TestSave", "isLoad=true"));
        Assert.Contains("State Loadeds: STATUS_OK\n State ID: 0\n State Data: 0", printed);

        // the cloud reports a conflict: it is resolved with the local data
        var local = Encoding.UTF8.GetBytes("1");
        // In this conflict the local data is "1", the server data is "0" and the resolved version
        // is "2". The later load expects data 1, which shows the local bytes won.
        GoogleCloudManager.instance.dispatch("state_conflict", new GoogleCloudResult { message = "STATUS_OK", stateKey = 0, stateData = local, serverConflictData = Encoding.UTF8.GetBytes("0"), resolvedVersion = "2" });
        Play.Wait(0.1f);
        printed = Printed(() => Play.Tap("TestSave", "isLoad=true"));
        Assert.Contains("State Data: 1", printed);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job26_DebugKeysAndAdsOverlay() {
        MainMenu(Prefs(""));
        // F1 unlocks achievements 0 to 39 and leaves 40 locked; F4 then resets every one of them
        // to 0.
        Play.Key("F1");
        Assert.All(Enumerable.Range(0, 40), i => Assert.Equal(1, D.achievement[i]));
        Assert.Equal(0, D.achievement[40]);
        Play.Key("F4");
        Assert.All(D.achievement, a => Assert.Equal(0, a));
        Assert.Equal("1", Printed(() => Play.Key("F9")).Trim());
        // Alpha5 and Alpha6 each set one item count to 1: timeExtenderMaster and pointDoubler.
        Play.Key("Alpha5");
        Play.Key("Alpha6");
        Assert.Equal(1, D.timeExtenderMaster);
        Assert.Equal(1, D.pointDoubler);
        // Equals doubles Time.timeScale to 2, and Minus brings it back to 1.
        Play.Key("Equals");
        Assert.Equal(2f, Time.timeScale);
        Play.Key("Minus");
        Assert.Equal(1f, Time.timeScale);
        Step(() => Play.Key("F2"), 1, GameState.NOTIFARCADEHIGHSCORE);
        Step(() => Play.Key("F3"), 1, GameState.ARCADESCOREBOARD);
        // After these keys and a 1.5-second wait, F12 is expected to leave none of the listed
        // PlayerPrefs keys.
        foreach (var k in new[] { "F11", "Alpha0", "Alpha9", "Alpha7", "Alpha8" }) Play.Key(k);
        Play.Wait(1.5f);
        Play.Key("F12");
        // PlayerPrefs.HasKey is passed as the predicate, so the assert fails if any listed key
        // still exists.
        Assert.DoesNotContain(new[] { "data", "arcadeUnlocked", "arcadeTutorial", "isArcadeSale", "arcadeSaleLimit" }, PlayerPrefs.HasKey);

        // the overlay: green for a network with an ad ready
        var black = GameObject.Find("AdsDebug/black").transform;
        Play.Wait(1);
        Assert.Equal(Color.red, black.FindChild("admob").GetComponent<UISprite>().color);
        AndroidAdMobController.instance.MakeAdAvailableForTest();
        Play.Wait(1.1f);
        Assert.Equal(Color.green, black.FindChild("admob").GetComponent<UISprite>().color);
        Assert.Equal(Color.red, black.FindChild("vungle").GetComponent<UISprite>().color);
        Assert.Equal("1", black.FindChild("data").GetComponent<UILabel>().text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job28_RestartReloadsTheGame() {
        // Before the boot, the first 399 stages are set to 7 and sets 2 to 10 are unlocked, so
        // ClearLastStage can reach the thank-you screen.
        Classic.Boot(() => { for (int i = 0; i < 399; i++) D.ClearedStage[i] = 7; for (int s = 2; s <= 10; s++) D.UnlockedSet.Add(s); });
        Classic.ClearLastStage();
        Play.Wait(3);
        Assert.Contains("ThankYou/Restart/Label: Restart", Play.Look());
        // The old helper and the balance are kept so the test can check that Restart builds a new
        // scene while the balance survives.
        var before = H;
        var balance = D.Balance;
        Play.Tap("ThankYou/Restart");
        Play.Wait(3.5f);
        Assert.NotSame(before, H);
        Assert.Equal(GameState.TITLE, H.gameState);
        Assert.Equal(balance, D.Balance);
        Tap("Title", 1, GameState.MAINMENU);
        // the ad networks answer only the new scene's controller: a video pays once
        Tap("Container/Store", 1, GameState.STORE);
        Vungle.MakeAdAvailableForTest();
        Play.Wait(1);
        Play.Tap("StoreObject/Store/FreePoints");
        Play.Wait(0.2f);
        // The balance must rise by exactly 500. Handlers left over from the old scene would pay
        // the video more than once.
        Assert.Equal(balance + 500, D.Balance);
        Assert.Empty(Engine.Errors);
    }
}
