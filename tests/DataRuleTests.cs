using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Rules of the save, the leaderboard and the achievements (issue 18).
public class DataRuleTests {
    static GameData.GameDataModel D { get { return GameData.Instance.data; } }
    static GPAchievement Remote(int i) { return GooglePlayManager.instance.GetAchievement("YOUR_ACHIEVEMENT_ID_" + i); }

    // Each save is AES-encrypted under a fresh key; an old save (no boards, fewer than 41 achievements, or none) is migrated.
    [Fact]
    public void SaveEncryptedAndOldSavesMigrated() {
        Fresh.Boot();
        D.Balance = 4321;
        GameData.Instance.Save();
        string key = PlayerPrefs.GetString("bonus"), data = PlayerPrefs.GetString("data");
        Assert.Equal(4321m, MenuTests.Saved().Balance);
        GameData.Instance.Save();
        Assert.NotEqual(key, PlayerPrefs.GetString("bonus"));
        Assert.NotEqual(data, PlayerPrefs.GetString("data"));

        D.dataYou = D.dataYouWeek = D.dataGoogleWeek = D.dataGoogleAllTime = D.dataFacebookWeek = D.dataFacebookAllTime = D.dataGlobalWeek = D.dataGlobalAllTime = null;
        D.achievement = new int[40];
        D.achievement[39] = 1;
        D.skipArcade = D.timeExtender = 0;
        GameData.Instance.Save();
        GameScene.Boot();
        Play.Wait(0.5f);
        Assert.Equal(4321m, D.Balance);
        Assert.Equal((10, 3), (D.skipArcade, D.timeExtender));
        foreach (var board in new[] { D.dataYou, D.dataYouWeek, D.dataGoogleWeek, D.dataGoogleAllTime, D.dataFacebookWeek, D.dataFacebookAllTime, D.dataGlobalWeek, D.dataGlobalAllTime })
            Assert.True(board.Length == 10 && board.All(r => r != null && r.Score == 0));
        Assert.Equal(41, D.achievement.Length);
        Assert.Equal((1, 0), (D.achievement[39], D.achievement[40]));
        Assert.Equal("Social Star", Achievement.Instance.UIRealName[39].text);

        // boards kept, achievements missing: only those are made, the items stay
        D.achievement = null;
        D.skipArcade = 2;
        GameData.Instance.Save();
        GameScene.Boot();
        Play.Wait(0.5f);
        Assert.Equal(41, D.achievement.Length);
        Assert.Equal(2, D.skipArcade);
        Assert.Empty(Engine.Errors);
    }

    // Best first, ten rows, ranks 1-10; a high score beats the best; the week's board empties at the Sunday reset;
    // a stored reset further away than the next one is brought back; a loaded Google board fills the grid.
    [Fact]
    public void LeaderboardOrderBestWeeklyResetAndGrid() {
        Fresh.Boot(MenuTests.Prefs("", "\"nextReset\":\"" + DateTime.Now.AddDays(30) + "\""));
        var next = Leaderboard.nextReset();
        Assert.Equal(next.ToString(), GameData.Instance.nextReset.ToString());
        var utc = next.ToUniversalTime();
        Assert.Equal((DayOfWeek.Sunday, new TimeSpan(8, 0, 1)), (utc.DayOfWeek, utc.TimeOfDay));
        Assert.InRange((next - DateTime.Now).TotalDays, 0, 7);

        var high = new[] { 300, 500, 100, 500 }.Select(s => { Leaderboard.submitScore(s); return GameStageController.Instance.isHighScore; }).ToArray();
        Assert.Equal(new[] { true, true, false, false }, high);
        Assert.Equal(new[] { 500, 500, 300, 100, 0 }, D.dataYou.Take(5).Select(r => r.Score));
        Assert.Equal(new[] { 500, 500, 300, 100, 0 }, D.dataYouWeek.Take(5).Select(r => r.Score));
        Assert.Equal(Enumerable.Range(1, 10), D.dataYou.Select(r => r.Rank));
        Assert.Equal(new[] { "You", "You", "You", "You", "-" }, D.dataYou.Take(5).Select(r => r.Name));
        for (int s = 1000; s <= 1700; s += 100) Leaderboard.submitScore(s);
        Assert.Equal(1700, Leaderboard.bestScore());
        Assert.Equal(10, D.dataYou.Length);
        Assert.Equal(500, D.dataYou[9].Score);

        GameData.Instance.nextReset = DateTime.Now.AddSeconds(-1);
        Leaderboard.submitScore(50);
        Assert.Equal(new[] { 50, 0 }, D.dataYouWeek.Take(2).Select(r => r.Score));
        Assert.Equal(1700, D.dataYou[0].Score);
        Assert.Equal(500, D.dataYou[9].Score);
        Assert.Equal(next.ToString(), GameData.Instance.nextReset.ToString());
        Assert.Equal(next.ToString(), PlayerPrefs.GetString("nextReset"));

        var lb = Leaderboard.Instance;
        var row = GameObjectHelper.Instance.leaderboardGrid.transform.GetChild(0);
        lb.leaderboardType = "google";
        lb.isWeek = true;
        GooglePlayManager.instance.loadTopScores("YOUR_LEADERBOARD_ID", GPBoardTimeSpan.WEEK, GPCollectionType.GLOBAL, 10);
        Play.Wait(0.1f);
        Assert.Equal(new[] { "1", "Local Player", "1,700" }, new[] { "rank", "name", "score" }.Select(n => row.FindChild(n).GetComponent<UILabel>().text));
        Assert.Equal((1f, 0.5f), (GameObjectHelper.Instance.weekLabel.alpha, GameObjectHelper.Instance.alltimeLabel.alpha));
        lb.isWeek = false;
        lb.Refresh();
        Assert.Equal("-", row.FindChild("name").GetComponent<UILabel>().text); // all time not loaded
        GooglePlayConnection.instance.disconnect();
        lb.Refresh();
        Assert.True(GameObjectHelper.Instance.emptyGoogleLeaderboard.activeSelf && !GameObjectHelper.Instance.leaderboardGrid.activeSelf);
        lb.leaderboardType = "facebook";
        lb.Refresh();
        Assert.True(GameObjectHelper.Instance.emptyFBLeaderboard.activeSelf && !GameObjectHelper.Instance.emptyGoogleLeaderboard.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    // Unlock: once per index, sent to Google when connected, else one pop-up each in turn. Increment: remote only,
    // not once unlocked, not offline. Arcade runs count to their thresholds. Sync on connect merges the counters.
    [Fact]
    public void AchievementUnlockOnceIncrementThresholdsAndSync() {
        MenuTests.ArcadeHome();
        Achievement.Unlock(7);
        Assert.Equal(0, Remote(7).state.value);
        Achievement.Increment(36, 2);
        Achievement.Increment(7, 5);
        Assert.Equal((2, 0, 0), (Remote(36).currentSteps, Remote(7).currentSteps, D.arcadeCount));

        // the 20th arcade run: 35 and 36 unlocked, 37 and 38 counted
        D.arcadeCount = 19;
        Play.Tap("PlayZ");
        Play.Wait(3);
        Assert.Equal(20, D.arcadeCount);
        Assert.Equal(new[] { 1, 1, 0, 0 }, D.achievement.Skip(35).Take(4));
        Assert.Equal((0, 0, 1, 1), (Remote(35).state.value, Remote(36).state.value, Remote(37).state.value, Remote(38).state.value));
        Assert.Equal((3, 1, 1), (Remote(36).currentSteps, Remote(37).currentSteps, Remote(38).currentSteps));

        GooglePlayConnection.instance.disconnect();
        Achievement.Increment(37, 1);
        Assert.Equal(1, Remote(37).currentSteps);
        Achievement.Unlock(8);
        Achievement.Unlock(8);
        Achievement.Unlock(9);
        var shown = Enumerable.Range(0, 16).Select(i => { Play.Wait(0.5f); return Achievement.Instance.tweenAlpha.value > 0.5f ? Achievement.Instance.animationLabel.text : ""; })
            .Where(t => t != "").Distinct().ToArray();
        Assert.Equal(new[] { "Star Collector", "Star Retriever" }, shown);
        Assert.Equal(1, Remote(8).state.value);
        Assert.Equal(1, MenuTests.Saved().achievement[35]);

        // next start: local 12 skips against Google's 8 pushes 4; Google's 3 solutions are taken; a local unlock of an
        // incremental one is pushed as 1000 steps
        D.skipUsage = 12;
        D.solutionUsage = 0;
        GameData.Instance.Save();
        PluginStubs.Reset();
        GooglePlayManager.instance.incrementAchievementById("YOUR_ACHIEVEMENT_ID_26", 8);
        GooglePlayManager.instance.incrementAchievementById("YOUR_ACHIEVEMENT_ID_30", 3);
        GameScene.Boot();
        Play.Wait(1);
        Assert.Equal((12, 12), (D.skipUsage, Remote(26).currentSteps));
        Assert.Equal((3, 3), (D.solutionUsage, Remote(30).currentSteps));
        Assert.Equal((1000, 0), (Remote(36).currentSteps, Remote(35).state.value));
        Assert.Empty(Engine.Errors);
    }
}
