using System.Linq;
using UnityEngine;
using Xunit;

// The puzzle's rules (issue 18). The links are tried on classic stage 2: a 3x3 board (cell 7 a hole), orange 6-5-1-4-5-8 and red
// 3-2-5-9, both passing the rainbow piece 5.
public class PuzzleRuleTests {
    static GameStageController G => GameStageController.Instance;

    static void Stage(int n) {
        Fresh.MainMenu();
        Classic.OpenSet(1);
        Classic.PlayStage(n);
    }

    // visits made on a cell
    static int V(int cell) => G.CachedGamePiece.First(p => p != null && p.name == cell.ToString()).current;

    static int[] Visits() => Enumerable.Range(1, 9).Where(c => c != 7).Select(V).ToArray();

    // A link needs the same colour or a rainbow piece, a free 8-neighbour and no line across its way; an empty middle piece starts nothing.
    [Fact]
    public void LinkRules() {
        Stage(1);
        Play.Drag("4", "1");
        Play.Drag("5", "4");
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0, 0 }, Visits());
        Play.Drag("6", "5", "2");
        Assert.Equal(new[] { 0, 0, 0, 0, 1, 1, 0, 0 }, Visits());
        Play.Drag("3", "9");
        Assert.Equal(0, V(9));
        Play.Drag("3", "2", "5", "3");
        Assert.Equal(new[] { 0, 1, 1, 0, 2, 1, 0, 0 }, Visits());
        Assert.Equal(3, G.currentStageMoves);
        Play.Drag("3", "2", "5", "9");
        Play.Drag("6", "8");
        Assert.Equal(0, V(8));
        Assert.Equal(1, GameData.Instance.data.achievement[2]);
        Assert.Equal(GameState.IN_GAME, GameObjectHelper.Instance.gameState);
        Assert.Empty(Engine.Errors);
    }

    // Dragging back undoes the last link (moves stay counted); pressing a linked piece cuts its line back to it; both colours joined
    // end to end do not clear the board while a piece lacks visits; filling every piece does.
    [Fact]
    public void UndoCutBackAndFullBoard() {
        Stage(1);
        Play.Drag("6", "5", "1", "4", "1");
        Assert.Equal(new[] { 1, 0, 0, 0, 1, 1, 0, 0 }, Visits());
        Assert.Equal(3, G.currentStageMoves);
        Play.Drag("1", "4", "5");
        Assert.Equal(new[] { 1, 0, 0, 1, 2, 1, 0, 0 }, Visits());
        Play.Tap("1");
        Assert.Equal(new[] { 1, 0, 0, 0, 1, 1, 0, 0 }, Visits());
        Play.Drag("6", "5", "8");
        Play.Drag("3", "2", "5", "9");
        Assert.Equal(new[] { 0, 1, 1, 0, 2, 1, 1, 1 }, Visits());
        Assert.Equal(GameState.IN_GAME, GameObjectHelper.Instance.gameState);
        Play.Drag("6", "5", "1", "4", "5", "8");
        Assert.Equal(GameState.SCOREBOARD, GameObjectHelper.Instance.gameState);
        Assert.Empty(Engine.Errors);
    }

    // Limits: one colour floor(E-1+cc/2) moves, several E-C+cc; 10 s before stage 11, then from the board (3x3, one piece of 2 visits,
    // 2 colours: 7 s). Stars: 3 within both limits, 2 within one, 1 otherwise; a replay pays only for stars it adds, never lowering them.
    [Fact]
    public void LimitsAndStars() {
        Stage(0);
        var data = GameData.Instance.data;
        var start = data.Balance;
        Assert.Equal(3, G.stageMoves);
        Assert.Equal(10f, G.stageTime);
        void Clear(bool slow, params string[] path) {
            if (slow) Play.Wait(11);
            Play.Drag(path);
            Play.Wait(1.5f);
            Assert.Equal(GameState.SCOREBOARD, GameObjectHelper.Instance.gameState);
        }
        void Retry() {
            Play.Tap("ScorePanel/Retry");
            Play.Wait(3);
        }
        Clear(true, "1", "2", "1", "2", "1", "2", "3");
        Assert.Equal(4, data.ClearedStage[0]);
        Assert.Equal(start + 100, data.Balance);
        Retry();
        Clear(true, "1", "2", "1", "2", "3");
        Assert.Equal(6, data.ClearedStage[0]);
        Assert.Equal(start + 200, data.Balance);
        Retry();
        Clear(false, "1", "2", "3");
        Assert.Equal(7, data.ClearedStage[0]);
        Assert.Equal(start + 300, data.Balance);
        Retry();
        Clear(false, "1", "2", "1", "2", "1", "2", "3");
        Assert.Equal(7, data.ClearedStage[0]);
        Assert.Equal(start + 300, data.Balance);
        Play.Key("Escape");
        Play.Wait(3);
        Assert.Equal(GameState.STAGE_SELECTION, GameObjectHelper.Instance.gameState);
        Classic.PlayStage(11);
        Assert.Equal(14, G.stageMoves);
        Assert.Equal(7f, G.stageTime);
        Play.Drag("1", "4", "1", "4", "1", "4", "1", "4", "1", "4", "1", "4", "8", "9");
        Clear(false, "7", "4", "7", "4", "7", "4", "5", "2", "3", "6");
        Assert.Equal(15, G.currentStageMoves);
        Assert.Equal(6, data.ClearedStage[11]);
        Assert.Equal(start + 500, data.Balance);
        Assert.Empty(Engine.Errors);
    }

    // The solution item dropped on the rainbow piece 5 solves a colour the board holds (no green here): orange, then red.
    [Fact]
    public void SolutionOnARainbowPieceTakesABoardColour() {
        Stage(1);
        GameData.Instance.data.colorSolution = 2;
        Play.Drag("ColorSolution", "5");
        Play.Wait(2);
        Assert.Equal(new[] { 1, 0, 0, 1, 2, 1, 1, 0 }, Visits());
        Assert.Equal(1, GameData.Instance.data.colorSolution);
        Play.Drag("ColorSolution", "5");
        Play.Wait(2);
        Assert.Equal(GameState.SCOREBOARD, GameObjectHelper.Instance.gameState);
        Assert.Empty(Engine.Errors);
    }
}
