using System.Linq;
using UnityEngine;
using Xunit;

// Playing classic as a user does: opening a set, picking a stage, drawing each colour's path.
public static class Classic {
    public static GameObjectHelper H => GameObjectHelper.Instance;
    public static GameStageController G => GameStageController.Instance;
    public static GameData.GameDataModel D => GameData.Instance.data;

    public static void OpenSet(int set, bool fromMenu = true) {
        if (fromMenu) {
            Play.Tap("Container/Classic");
            Play.Wait(3);
        }
        Play.Tap("Set" + set + "/Panel/DeviceResolutionAdjuster/Panel");
        Play.Wait(2);
    }

    public static GoToStage Tile(int n) => H.createStage.StageListContainer[n / 40].FindChild("UIWrap/" + n / 20 % 2 + "/Widget/" + n % 40).GetComponent<GoToStage>();

    public static void PlayStage(int n) {
        Play.Tap(Play.Name(Tile(n).gameObject));
        Play.Wait(4);
    }

    // drags each colour's stored path, end to end
    public static void Solve() {
        var cells = G.stageChallenge.Split('#');
        var colours = G.stageColor.Split('#');
        for (int i = 0, j; i < cells.Length; i = j) {
            for (j = i; j < cells.Length && colours[j] == colours[i]; j++) ;
            Play.Drag(cells.Skip(i).Take(j - i).ToArray());
        }
    }

    // from the main menu: set 10 (the arrow beside set 1), its last stage cleared, then Next
    public static void ClearLastStage() {
        Play.Tap("Container/Classic");
        Play.Wait(3);
        Play.Tap("Set1/Panel/DeviceResolutionAdjuster/Nav/Right");
        Play.Wait(2);
        OpenSet(10, false);
        PlayStage(399);
        Solve();
        Play.Wait(1.5f);
        Play.Tap("ScorePanel/Next");
    }

    // a later run of a save made by setup, at the main menu (a new process: the plug-ins' memory starts empty)
    public static void Boot(System.Action setup) {
        Fresh.Boot();
        setup();
        GameData.Instance.Save();
        PluginStubs.Reset();
        GameScene.Boot();
        Play.Wait(3.5f);
        Play.Tap("Title");
        Play.Wait(1);
    }
}

// Classic, jobs 3 to 7, played through the player's scene.
public class ClassicTests {
    static GameObjectHelper H => GameObjectHelper.Instance;
    static GameData.GameDataModel D => GameData.Instance.data;

    // Job 3: set pages move with the arrows and by dragging; a locked set stays shut (achievement 1); set 1 opens its 40 tiles with
    // their stars; back returns.
    [Fact]
    public void Job3_SetsAndStageList() {
        Classic.Boot(() => D.ClearedStage[0] = 6);
        Play.Tap("Container/Classic");
        Play.Wait(3);
        Assert.Equal(GameState.SET_SELECTION, H.gameState);
        Assert.Contains("Set1/Panel/DeviceResolutionAdjuster/Note: 1 / 40", Play.Look());
        Play.Tap("Set1/Panel/DeviceResolutionAdjuster/Nav/Left");
        Play.Wait(2);
        Assert.Equal(H.ScrollViewItem[1].gameObject, H.ScrollViewCenterer.centeredObject);
        Play.Tap("Set2/Panel/DeviceResolutionAdjuster/Panel");
        Play.Wait(2);
        Assert.Equal(GameState.SET_SELECTION, H.gameState);
        Assert.Equal(1, D.achievement[1]);
        Play.Drag("Grid/Set2", "1200,1000");
        Play.Wait(2);
        Assert.Equal(H.ScrollViewItem[0].gameObject, H.ScrollViewCenterer.centeredObject);

        Play.Tap("Set1/Panel/DeviceResolutionAdjuster/Panel");
        Play.Wait(2);
        Assert.Equal(GameState.STAGE_SELECTION, H.gameState);
        Assert.Equal(40, H.CurrentStageListContainer.GetComponentsInChildren<GoToStage>().Length);
        Assert.Contains("UIWrap/0/Widget/19/Tile/Label: 20", Play.Look());
        var stars = Classic.Tile(0).transform.FindChild("Stars").GetComponent<UISprite>();
        Assert.True(stars.enabled && stars.spriteName == "icon-2star");
        Assert.False(Classic.Tile(1).transform.FindChild("Stars").GetComponent<UISprite>().enabled);
        Play.Tap("Set1/Panel/PanelLine/Back");
        Play.Wait(2);
        Assert.Equal(GameState.SET_SELECTION, H.gameState);
        Assert.DoesNotContain("Tile/Label", Play.Look());
        Play.Tap("BackButton");
        Play.Wait(2);
        Assert.Equal(GameState.MAINMENU, H.gameState);
        Assert.Empty(Engine.Errors);
    }

    // Job 4: stage 1 is built from its definition; linking along the green path counts moves and time; the full board is cleared.
    [Fact]
    public void Job4_PlayStage() {
        Fresh.MainMenu();
        Classic.OpenSet(1);
        var tile = Classic.Tile(0).GetComponent<TweenPosition>();
        var slide = (tile.from, tile.to, tile.transform.localPosition);
        Classic.PlayStage(0);
        Assert.Equal(slide, (tile.from, tile.to, tile.transform.localPosition));  // the first run's tile keeps its place and slide
        var look = Play.Look();
        Assert.Contains("InGame/TimeMoves/Moves: 0 / 3", look);
        Assert.Contains("board 1x3:\n  1 green* 0/1\n  2 green 0/1\n  3 green* 0/1", look.Replace("\r", ""));
        Assert.Equal(GameState.IN_GAME, H.gameState);
        Play.Drag("1", "2");
        Assert.Equal(1, Classic.G.currentStageMoves);
        Assert.True(Classic.G.currentStageTimes > 0);
        Assert.Equal(GameState.IN_GAME, H.gameState);
        Play.Drag("1", "2", "3");
        Assert.Equal(GameState.SCOREBOARD, H.gameState);
        Assert.Equal(3, Classic.G.currentStageMoves);
        Assert.Empty(Engine.Errors);
    }

    // Job 5: the 30th clear of set 1 (29 cleared before, with the doubler) pays twice its stars and pops the arcade unlock; retry replays
    // it for nothing more; next loads stage 31, whose clear completes the set (the rest set cleared here) and unlocks set 2; all is saved. The
    // last stage of the last set, that set not complete, leads back to its list and the next launch starts.
    [Fact]
    public void Job5_StageCleared() {
        Classic.Boot(() => { for (int i = 0; i < 29; i++) D.ClearedStage[i] = 7; D.pointDoubler = 1; });
        var balance = D.Balance;
        Classic.OpenSet(1);
        Classic.PlayStage(29);
        Classic.Solve();
        Play.Wait(1);
        Assert.Equal(7, D.ClearedStage[29]);
        Assert.Equal(balance + 600, D.Balance);
        Assert.Equal(GameState.NOTIFARCADE, H.gameState);
        Assert.Equal(1, GameData.Instance.arcadeUnlocked);
        Play.Tap("NotifArcadePop/No");
        Play.Wait(1);
        Assert.Equal(GameState.SCOREBOARD, H.gameState);
        Play.Wait(3);
        Assert.Equal("icon-3star", Classic.Tile(29).transform.FindChild("Stars").GetComponent<UISprite>().spriteName);

        Play.Tap("ScorePanel/Retry");
        Play.Wait(3);
        Assert.Equal(29, Classic.G.stageNumber);
        Classic.Solve();
        Play.Wait(1.5f);
        Assert.Equal(balance + 600, D.Balance);
        for (int i = 31; i < 40; i++) D.ClearedStage[i] = 7;
        Play.Tap("ScorePanel/Next");
        Play.Wait(3);
        Assert.Equal(30, Classic.G.stageNumber);
        Classic.Solve();
        Play.Wait(1.5f);
        Assert.Contains(2, D.UnlockedSet);
        Play.Tap("ScorePanel/Next");
        Play.Wait(8);
        Assert.Equal(GameState.SET_SELECTION, H.gameState);
        Assert.Equal(H.ScrollViewItem[1].gameObject, H.ScrollViewCenterer.centeredObject);
        Assert.False(H.createStage.LockPanel[1].activeSelf);
        Assert.Contains("Set2/Panel/DeviceResolutionAdjuster/Note: 0 / 40", Play.Look());
        Assert.Empty(Engine.Errors);
        GameScene.Boot();
        Play.Wait(3.5f);
        Assert.Equal(7, D.ClearedStage[29]);
        Assert.Equal(balance + 1200, D.Balance);
        Assert.Contains(2, D.UnlockedSet);

        Play.Tap("Title");
        Play.Wait(1);
        for (int i = 360; i < 398; i++) D.ClearedStage[i] = 7;
        D.UnlockedSet.Add(10);
        Classic.ClearLastStage();
        Play.Wait(6);
        Assert.Equal(GameState.SET_SELECTION, H.gameState);
        Assert.Equal(10, D.CurrentSet);
        Assert.Empty(Engine.Errors);
        GameScene.Boot();
        Play.Wait(3.5f);
        Assert.Empty(Engine.Errors);
    }

    // Job 6: stages 1 to 13 each show their own hint; stage 11 links two paths itself and gives 3 tracebacks, stage 12 gives
    // 3 solutions, each once only (a retry gives none).
    [Fact]
    public void Job6_Tutorial() {
        Fresh.MainMenu();
        Classic.OpenSet(1);
        Classic.PlayStage(0);
        var hints = new System.Collections.Generic.HashSet<string>();
        for (int n = 0; n < 13; n++) {
            bool bonus = n == 10 || n == 11;
            for (int i = 0; i < (bonus ? 2 : 1); i++) {
                if (i == 1) {
                    Play.Key("Escape");
                    Play.Wait(1);
                    Play.Tap("OptionBox/Retry");
                }
                Play.Wait(bonus ? 5 : 2);
                Assert.Equal(n, Classic.G.stageNumber);
                Assert.Equal(n >= 10 ? 3 : 0, D.trackback);
                Assert.Equal(n >= 11 ? 3 : 0, D.colorSolution);
            }
            hints.Add(Play.Look().Split('\n').Single(l => l.StartsWith("Tutorial/TutorialText/Label: ")));
            Classic.Solve();
            Play.Wait(1.5f);
            Play.Tap("ScorePanel/Next");
        }
        Assert.Equal(13, hints.Count);
        Assert.Empty(Engine.Errors);
    }

    // Slip: the tutorial's traceback (stage 10) and solution (stage 11), used with none in stock once their bonus was taken
    // on an earlier run, left the counts at -1.
    [Fact]
    public void TutorialPassWithNoneInStockSpendsNothing() {
        Classic.Boot(() => { for (int i = 0; i < 10; i++) D.ClearedStage[i] = 7; D.isBonusA = D.isBonusB = 1; });
        Classic.OpenSet(1);
        Classic.PlayStage(10);
        Play.Wait(5);
        Play.Drag("Trackback", "5");
        Play.Wait(1);
        Assert.Equal(0, D.trackback);
        Classic.Solve();
        Play.Wait(1.5f);
        Play.Tap("ScorePanel/Next");
        Play.Wait(5);
        Play.Drag("ColorSolution", "7");
        Play.Wait(1);
        Assert.Equal(0, D.colorSolution);
        Assert.Empty(Engine.Errors);
    }

    // Job 7: in a stage the back key opens the options (the clock stops) and closes them; retry restarts the stage; quit asks, no
    // goes back to the options and yes returns to the stage list.
    [Fact]
    public void Job7_PauseQuitRetry() {
        Fresh.MainMenu();
        Classic.OpenSet(1);
        Classic.PlayStage(1);
        Play.Drag("6", "5");
        Play.Key("Escape");
        Play.Wait(1);
        Assert.Equal(GameState.OPTION, H.gameState);
        var t = Classic.G.currentStageTimes;
        Play.Wait(2);
        Assert.Equal(t, Classic.G.currentStageTimes);
        Play.Key("Escape");
        Play.Wait(1);
        Assert.Equal(GameState.IN_GAME, H.gameState);
        Assert.Equal(1, Classic.G.currentStageMoves);

        Play.Key("Escape");
        Play.Wait(1);
        Play.Tap("OptionBox/Retry");
        Play.Wait(3);
        Assert.Equal(GameState.IN_GAME, H.gameState);
        Assert.Equal(1, Classic.G.stageNumber);
        Assert.Equal(0, Classic.G.currentStageMoves);
        Assert.All(Classic.G.piecearray, p => Assert.Equal(0, p.current));

        Play.Key("Escape");
        Play.Wait(1);
        Play.Tap("OptionBox/Quit");
        Play.Wait(1);
        Assert.Equal(GameState.CONFIRM_OPTION, H.gameState);
        Play.Tap("ConfirmBox/No");
        Play.Wait(1);
        Assert.Equal(GameState.OPTION, H.gameState);
        var look = Play.Look();
        Assert.Contains("OptionBox/Quit/Label", look);
        Assert.DoesNotContain("ConfirmBox/Yes/Label", look);
        Play.Tap("OptionBox/Quit");
        Play.Wait(1);
        Play.Tap("ConfirmBox/Yes");
        Play.Wait(3);
        Assert.Equal(GameState.STAGE_SELECTION, H.gameState);
        Assert.Contains("UIWrap/0/Widget/1/Tile/Label: 2", Play.Look());
        Assert.Empty(Engine.Errors);
    }
}
