using System.Linq;
using UnityEngine;
using Xunit;

// Arcade, Zen and the four in-game items (jobs 8 to 13), played through the player's scene.
public class ArcadeTests {
    static GameObjectHelper H => GameObjectHelper.Instance;
    static GameStageController G => GameStageController.Instance;
    static ArcadeGenerator A => ArcadeGenerator.Instance;
    static GameData.GameDataModel D => GameData.Instance.data;
    static readonly float[] Coeff = { 0, 1.5f, 2, 2.25f, 2.5f, 2.5f, 2.75f, 2.75f, 3 };

    // the generator's once-a-process flags, as a new start of the app has them
    internal static void NewProcess() {
        ArcadeGenerator.isArcadePrepared = ArcadeGenerator.isZenHardPrepared = ArcadeGenerator.isNewGame = false;
    }

    internal static void UntilInGame() {
        for (int i = 0; i < 80 && H.gameState != GameState.IN_GAME; i++) Play.Wait(0.25f);
        Assert.Equal(GameState.IN_GAME, H.gameState);
    }

    // a run started from the arcade home of a save that has seen the tutorial
    static void StartArcade() {
        NewProcess();
        MenuTests.MainMenu(MenuTests.Prefs("\"arcadeTutorial\":1"));
        Play.Tap("Container/Arcade");
        Play.Wait(2.5f);
        Play.Tap("PlayZ");
        UntilInGame();
    }

    static int Entries => G.stageChallenge.Split('#').Length;

    static void ClosedStore() {
        Assert.Equal(GameState.STORE, H.gameState);
        Play.Tap("Close");
        Play.Wait(1);
        Assert.Equal(GameState.IN_GAME, H.gameState);
    }

    // The boards swap: the incoming one's [0] tweens and the outgoing one's [1] play, its pieces, guide lines and links together.
    static void AssertBoardsSwapTogether() {
        bool even = A.total % 2 == 0;
        Assert.True(H.SubPanelTweenScale2[even ? 0 : 1].enabled && H.SubPanelTweenScale[even ? 1 : 0].enabled);
        Assert.False(H.SubPanelTweenScale2[even ? 1 : 0].enabled || H.SubPanelTweenScale[even ? 0 : 1].enabled);
        foreach (var (p, q) in new[] { (H.SubPiecePanel, H.SubCheckerPanel), (H.SubPiecePanel2, H.SubCheckerPanel2),
                     (H.SubPiecePanel, H.SubDummyLinePanel), (H.SubPiecePanel2, H.SubDummyLinePanel2) }) {
            Assert.Equal(p.localPosition, q.localPosition);
            Assert.Equal(p.localScale, q.localScale);
        }
        Assert.NotEqual(Vector3.one, (even ? H.SubPiecePanel : H.SubPiecePanel2).localScale);
    }

    // Job 12: first visit pages through the tutorial; a run of generated boards scores Perfect (by streak), frenzy,
    // Great, Cool and a challenge board at double; at 60 s the score is paid twice (doubler), shown, best and a high score.
    [Fact]
    public void Job12_ArcadeRun() {
        NewProcess();
        Fresh.MainMenu();
        D.pointDoubler = 1;
        Play.Tap("Container/Arcade");
        Play.Wait(3);
        Assert.Equal(GameState.ARCADETUTORIAL, H.gameState);
        Assert.Contains("Page0/Label: Tutorial 1/4", Play.Look());
        for (int i = 0; i < 4; i++) {
            Play.Drag("Page" + i, "-100,1000");
            Play.Wait(1);
        }
        Assert.Equal(GameState.ARCADEHOME, H.gameState);
        Assert.Equal(1, PlayerPrefs.GetInt("arcadeTutorial"));
        var balance = D.Balance;
        Play.Tap("PlayZ");
        UntilInGame();
        Assert.Contains(G.stageSize, new[] { new Vector2(3, 3), new Vector2(3, 4) });
        Assert.InRange(Entries, 10, 11);
        Assert.DoesNotContain(A.predefineStage[0].stageDefinition, d => d.challenge == G.stageChallenge);
        Assert.Contains("InGame/TimeMoves/Time: 60", Play.Look());
        var made = A.stage.SelectMany(p => p.stageDefinition).ToList();

        float score = 0;
        int pieces = 0, streak = 0;
        while (!A.isFrenzy) {
            int e = Entries;
            Classic.Solve();
            Assert.Equal(score + e * Coeff[++streak], A.pieceCount, 3);
            Assert.Contains("PerfectGreatCool/Perfect(Clone): Perfect" + (streak > 1 ? " x" + streak : ""), Play.Look());
            if (streak <= 2) AssertBoardsSwapTogether();
            score = A.pieceCount;
            pieces += e;
            Assert.Equal(pieces >= 60, A.isFrenzy);
            UntilInGame();
        }
        // frenzy: boards from the frenzy list for 15 s, the clock stopped; cut short here once a board is cleared
        var clock = G.currentStageTimes;
        Assert.Equal(15, A.currentFrenzyTime, 0);
        Assert.Contains(A.frenzyStageList.stageDefinition, d => d.challenge == G.stageChallenge);
        int f = Entries;
        Classic.Solve();
        Assert.Equal(score + f * Coeff[++streak], A.pieceCount, 3);
        score = A.pieceCount;
        UntilInGame();
        Assert.Equal(clock, G.currentStageTimes);
        int level = A.currentDifficulty;
        A.currentFrenzyTime = 0.01f;
        Play.Wait(0.1f);
        Assert.False(A.isFrenzy);
        Assert.Equal(level, A.currentDifficulty);
        Assert.True(G.currentStageTimes > clock);
        // Great: past the Perfect budget (0.3 s a piece); Cool: past the Great allowance too
        Play.Wait(Entries * 0.3f + 0.2f);
        int great = Entries;
        Classic.Solve();
        Assert.Equal(score + great, A.pieceCount, 3);
        Assert.Contains("PerfectGreatCool/Great(Clone): Great", Play.Look());
        score = A.pieceCount;
        UntilInGame();
        Play.Wait(Entries * 0.3f + G.stageChallenge.Length * 0.18f + 0.2f);
        int cool = Entries;
        // the next board is a challenge (level 14 on a 3x4 board)
        var small = A.predefineStage[5].stageDefinition.First(d => d.difficulty == 114);
        A.stage[1].stageDefinition.Insert(0, new StageDefinition { challenge = small.challenge, color = small.color, stageSize = small.stageSize, difficulty = 14 });
        A.currentDifficulty = 14;
        A.repeatNum = 0;
        Classic.Solve();
        Assert.Equal(score + 0.7f * cool, A.pieceCount, 3);
        Assert.Contains("PerfectGreatCool/Cool(Clone): Cool", Play.Look());
        score = A.pieceCount;
        UntilInGame();
        Assert.Equal(2, A.mult);
        int e2 = Entries;
        Classic.Solve();
        Assert.Equal(score + e2 * 2 * 1.5f, A.pieceCount, 3);
        Assert.Equal(1, A.challengeCount);
        Assert.Equal(new[] { 1, 1 }, new[] { G.greatCount, G.coolCount });
        UntilInGame();

        // the generator went on making stages during the run
        Assert.Contains(A.stage.SelectMany(p => p.stageDefinition), d => !made.Contains(d));

        // the clock runs out
        Assert.True(G.currentStageTimes < 58);
        G.currentStageTimes = 58;
        Play.Wait(5);
        int final = Mathf.CeilToInt(A.pieceCount);
        Assert.True(final >= 200);
        Assert.Equal(balance + 2 * final, D.Balance);
        Assert.Equal(final, D.dataYou[0].Score);
        Assert.Equal(final.ToString("#,##0"), H.lastScore.text);
        Assert.Equal(final.ToString("#,##0"), H.bestScore.text);
        var look = Play.Look();
        Assert.Contains("ArcadeScoreboard/Score: [ffffff]" + final.ToString("#,##0"), look);
        Assert.Contains("ArcadeScoreboard/Perfect: [00ffff]" + G.perfectCount, look);
        Assert.Contains("NotifHighScore/Score: [ffffff]" + final.ToString("#,##0"), look);
        Assert.Equal(GameState.NOTIFARCADEHIGHSCORE, H.gameState);
        Assert.Equal(final, MenuTests.Saved().lastScore);

        // a second run from the leaderboard that the result board opens
        Play.Tap("NotifHighScore/Close");
        Play.Wait(1);
        Assert.Equal(GameState.ARCADESCOREBOARD, H.gameState);
        Play.Tap("ArcadeScoreboard/Leaderboard");
        Play.Wait(2);
        Assert.Equal(GameState.ARCADELEADERBOARD, H.gameState);
        Play.Tap("PlayZ");
        UntilInGame();
        Assert.Empty(Engine.Errors);
    }

    // Job 8: tapping the solution draws one colour (or the colour of the piece it is dropped on); the count drops and is
    // saved; a run allows 6; with none left the notice shows and the store opens.
    [Fact]
    public void Job8_Solution() {
        StartArcade();
        Play.Tap("ColorSolution");
        Assert.Equal("Not enough Item", H.SimpleNotifText.text);
        ClosedStore();
        D.colorSolution = 8;
        var cells = G.stageChallenge.Split('#');
        var colours = G.stageColor.Split('#');
        var colour = colours.Last();
        Play.Drag("ColorSolution", cells.Last());
        var pieces = G.CachedGamePiece.Where(p => p != null && p.gameObject.activeInHierarchy).ToList();
        foreach (var c in cells.Where((c, i) => colours[i] == colour && cells.Count(x => x == c) == 1))
            Assert.Equal(1, pieces.First(p => p.name == c).current);
        Assert.Contains(pieces, p => p.current == 0);
        Assert.Equal(7, D.colorSolution);
        Play.Wait(0.1f);
        Assert.Equal(7, MenuTests.Saved().colorSolution);
        while (A.solutionUsage < 6) {
            UntilInGame();
            Play.Tap("ColorSolution");
            Play.Wait(0.5f);
        }
        UntilInGame();
        Assert.Equal(1, H.limitSolutionText.alpha);
        Play.Tap("ColorSolution");
        Assert.Equal("You have reached maximum usage of this item in single session", H.SimpleNotifText.text);
        Assert.Equal(2, D.colorSolution);
        Assert.Empty(Engine.Errors);
    }

    // Job 9 (classic): traceback takes a colour's lines back and costs one; a rainbow piece and a colour with no line are
    // refused; with none left the notice shows and the store opens.
    [Fact]
    public void Job9_Traceback() {
        Fresh.MainMenu();
        for (int i = 0; i < 15; i++) D.ClearedStage[i] = 7;
        D.trackback = 1;
        Classic.OpenSet(1);
        Classic.PlayStage(15);
        Assert.Equal("6#2#5#7#8#4#5#9#12#11", G.stageChallenge);
        Play.Drag("4", "5", "9");
        Assert.Equal(2, G.currentStageMoves);
        Play.Drag("Trackback", "5");
        Assert.Equal("[ffb628]Traceback[-] can only be used on either blue, orange, or red piece", H.SimpleNotifText.text);
        Play.Drag("Trackback", "6");
        Assert.Equal(1, D.trackback);
        Play.Drag("Trackback", "9");
        Assert.Equal(0, D.trackback);
        Assert.All(new[] { "4", "5", "9" }, n => Assert.Equal(0, G.CachedGamePiece.First(p => p != null && p.name == n).current));
        Assert.DoesNotContain("red", G.colorsolution);
        Play.Wait(0.1f);
        Assert.Equal(0, MenuTests.Saved().trackback);
        Play.Drag("Trackback", "4");
        Assert.Equal("Not enough Item", H.SimpleNotifText.text);
        ClosedStore();
        Classic.Solve();
        Assert.Equal(GameState.SCOREBOARD, H.gameState);
        Assert.Empty(Engine.Errors);
    }

    // Job 10: skip brings the next board without raising the level, costs one (saved) and counts for achievement 26;
    // with none left the notice shows and the store opens.
    [Fact]
    public void Job10_Skip() {
        StartArcade();
        var board = G.stageChallenge;
        Play.Tap("Skip");
        UntilInGame();
        Assert.NotEqual(board, G.stageChallenge);
        Assert.Equal(2, A.total);
        Assert.Equal(1, A.repeatNum);
        Assert.Equal(9, D.skipArcade);
        Assert.Equal(9, MenuTests.Saved().skipArcade);
        Assert.Equal(1, A.skipUsage);
        Assert.Equal(1, GooglePlayManager.instance.GetAchievement(Achievement.Instance.data[AchievementType.SKIP].id).currentSteps);
        Assert.Contains("InGame/ItemPanel/Items/Skip/Count: 9", Play.Look());
        D.skipArcade = 0;
        Play.Wait(0.5f);
        Play.Tap("Skip");
        Assert.Equal("Not enough Item", H.SimpleNotifText.text);
        ClosedStore();
        Assert.Equal(2, A.total);
        Assert.Empty(Engine.Errors);
    }

    // Job 11: the time extender gives 15 s once a run and costs one; with none left the notice shows and the store opens;
    // with the master item every run gets it by itself, for nothing.
    [Fact]
    public void Job11_TimeExtender() {
        StartArcade();
        float t = G.currentStageTimes;
        Play.Tap("TimeExtender");
        Assert.InRange(G.currentStageTimes, t - 15, t - 14.8f);
        Assert.Equal(2, D.timeExtender);
        Assert.Equal(1, H.limitTimeText.alpha);
        Assert.Contains("PerfectGreatCool/TimeAdded(Clone): +15", Play.Look());
        Assert.Equal(2, MenuTests.Saved().timeExtender);
        Play.Tap("TimeExtender");
        Assert.Equal("You have reached maximum usage of this item in single session", H.SimpleNotifText.text);
        Assert.Equal(2, D.timeExtender);
        D.timeExtender = 0;
        Play.Tap("TimeExtender");
        Assert.Equal("Not enough Item", H.SimpleNotifText.text);
        ClosedStore();

        D.timeExtender = 2;
        D.timeExtenderMaster = 1;
        for (int run = 0; run < 2; run++) {
            Play.Key("Escape");
            Play.Wait(0.5f);
            Play.Tap("OptionBox/Retry");
            UntilInGame();
            Play.Wait(1.5f);
            Assert.InRange(G.currentStageTimes, -14.5f, -12);
            Assert.Equal(1, A.timeExtenderUsage);
        }
        Assert.Equal(2, D.timeExtender);
        Assert.Empty(Engine.Errors);
    }

    // Slip: a Zen difficulty of Hard, chosen at the zen home, kept the next arcade run from preparing its stage pool.
    [Fact]
    public void ArcadeAfterZenHardPreparesItsPool() {
        NewProcess();
        MenuTests.MainMenu(MenuTests.Prefs("\"arcadeTutorial\":1"));
        Play.Tap("Container/Zen");
        Play.Wait(4);
        Play.Tap("Easier");
        Assert.Equal(2, H.zenDiff);
        Play.Key("Escape");
        Play.Wait(3);
        Play.Tap("Container/Arcade");
        Play.Wait(2.5f);
        Play.Tap("PlayZ");
        UntilInGame();
        Assert.True(ArcadeGenerator.isArcadePrepared);
        Assert.Empty(Engine.Errors);
    }

    // Job 13: the difficulty arrows cycle both ways (left from Easy is Hard), a Normal run pays each clear at 1.7 a piece,
    // quitting ends the run and reports it.
    [Fact]
    public void Job13_Zen() {
        NewProcess();
        Fresh.MainMenu();
        Play.Tap("Container/Zen");
        Play.Wait(4);
        Assert.Equal(GameState.ZENHOME, H.gameState);
        Assert.Contains("ZenPanel/Difficulty: Easy", Play.Look());
        // Zen mode is sold: Play shows only once it is bought (paid here by the test's own call to the billing stand-in)
        Assert.DoesNotContain("PlayZen", Play.Look());
        Play.Tap("GoToStageZen");
        Play.Wait(2);
        Assert.Equal(GameState.ZENHOME, H.gameState);
        AndroidInAppPurchaseManager.instance.MarkPaidForTest("zen_mode");
        Play.Tap("StoreZen");
        Play.Wait(1);
        Play.Tap("ZEN_MODE");
        Play.Wait(1);
        Play.Tap("Store2/Back");
        Play.Wait(1);
        Assert.Equal(GameState.ZENHOME, H.gameState);
        Assert.Contains("ZenPanel/Purchased/PlayZen/Label: Play", Play.Look());
        foreach (var (arrow, label) in new[] { ("Easier", "Hard"), ("Easier", "Normal"), ("Easier", "Easy"), ("Harder", "Normal") }) {
            Play.Tap(arrow);
            Assert.Equal(label, H.zenDiffLabel.text);
        }
        Assert.Equal(1, PlayerPrefs.GetInt("zenDiff"));
        Assert.Equal(16, A.currentDifficulty);
        var balance = D.Balance;
        Play.Tap("PlayZen");
        UntilInGame();
        Play.Wait(0.5f);
        Assert.Contains(G.stageSize, new[] { new Vector2(4, 4), new Vector2(4, 5) });
        int pay = Mathf.CeilToInt(Entries * A.mult * 1.7f);
        Classic.Solve();
        Assert.Equal(balance + pay, D.Balance);
        Assert.Contains("InGame/ItemPanel/Score: " + pay, Play.Look());
        UntilInGame();
        Play.Key("Escape");
        Play.Wait(0.5f);
        Play.Tap("OptionBox/Quit");
        Play.Wait(0.5f);
        Play.Tap("ConfirmBox/Yes");
        Play.Wait(3);
        Assert.Equal(GameState.ZENHOME, H.gameState);
        Assert.Equal(1, D.totalZenPlayed);
        Assert.Equal(-1, D.lastZenDiff);
        Assert.Contains("Zen:Performance:StageCount:Normal:0001", GA.Events);
        Assert.Equal(balance + pay, MenuTests.Saved().Balance);
        Assert.Empty(Engine.Errors);
    }
}
