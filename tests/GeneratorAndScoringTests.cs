using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The arcade generator's stages, and the arcade and zen scoring rules.
public class GeneratorAndScoringTests {
    static GameStageController G => GameStageController.Instance;
    static ArcadeGenerator A => ArcadeGenerator.Instance;

    class Driver : MonoBehaviour {
        public bool done;
        public IEnumerator Run(ArcadeGenerator g) {
            yield return g.StartCoroutine("prepareStage2");
            done = true;
        }
    }

    // a generator alone, as its object holds it in the scene
    static ArcadeGenerator Generator() {
        Engine.Reset();
        var go = new GameObject("ArcadeGenerator");
        go.SetActive(false);
        var gen = go.AddComponent<ArcadeGenerator>();
        for (int i = 0; i < 8; i++) go.AddComponent<StageListController>();
        gen.prepare = Enumerable.Range(0, 3).Select(i => new PreparationTemplate { challenge = new List<int>() }).ToArray();
        gen.predefinePrefab = go;
        go.SetActive(true);
        Engine.Step();
        return gen;
    }

    // one stage as the generator's coroutine makes it: challenge, colours, board size
    static StageDefinition Stage(ArcadeGenerator gen) {
        var d = gen.gameObject.AddComponent<Driver>();
        d.StartCoroutine(d.Run(gen));
        while (!d.done) Engine.Step();
        Object.Destroy(d);
        return new StageDefinition { challenge = gen.JoinAllChallenge(), color = gen.JoinAllColor(), stageSize = gen.stageSize, difficulty = gen.difficulty };
    }

    // cells touched on each edge: top row, bottom row, left column, right column
    static void AssertReachesEdges(List<int> cells, int x, int y) {
        Assert.Contains(cells, c => c <= x);
        Assert.Contains(cells, c => c > x * (y - 1));
        Assert.Contains(cells, c => c % x == 1 % x);
        Assert.Contains(cells, c => c % x == 0);
    }

    [Fact]
    public void GeneratedStagesFollowTheirCode() {
        var gen = Generator();
        var sizes = new Dictionary<int, Vector2[]> {
            { 10, new[] { new Vector2(3, 3), new Vector2(3, 4) } }, { 12, new[] { new Vector2(3, 4), new Vector2(4, 4) } },
            { 16, new[] { new Vector2(4, 4), new Vector2(4, 5) } }, { 20, new[] { new Vector2(4, 5), new Vector2(5, 5) } } };
        foreach (int code in Enumerable.Range(10, 15).Concat(Enumerable.Range(110, 15)).SelectMany(c => new[] { c, c })) {
            gen.difficulty = code;
            var s = Stage(gen);
            int level = code % 100, band = level < 12 ? 10 : level < 16 ? 12 : level < 20 ? 16 : 20;
            Assert.Contains(s.stageSize, code > 100 ? sizes[band].Take(1) : sizes[band]);
            int x = (int) s.stageSize.x, y = (int) s.stageSize.y;
            var cells = s.challenge.Split('#').Select(int.Parse).ToList();
            var colours = s.color.Split('#');
            Assert.Equal(cells.Count, colours.Length);
            Assert.InRange(cells.Count, level, level + 2);
            Assert.All(cells, c => Assert.InRange(c, 1, x * y));
            AssertReachesEdges(cells, x, y);
            foreach (var colour in colours.Distinct()) {
                var path = cells.Where((c, i) => colours[i] == colour).ToList();
                // a path runs between two endpoints, cells met once only, through neighbouring cells
                Assert.True(path.Count >= 2);
                Assert.Equal(1, cells.Count(c => c == path[0]));
                Assert.Equal(1, cells.Count(c => c == path.Last()));
                for (int i = 1; i < path.Count; i++) {
                    int a = path[i - 1] - 1, b = path[i] - 1;
                    Assert.True(a != b && System.Math.Abs(a % x - b % x) <= 1 && System.Math.Abs(a / x - b / x) <= 1, s.challenge);
                }
            }
        }
        Assert.Empty(Engine.Errors);
    }

    // Slip: the left and right column checks stepped by the board's height. On a 3x4 board with one 5-cell path a layout
    // down the middle column passed them.
    [Fact]
    public void AcceptedLayoutsReachBothSideColumnsOfANonSquareBoard() {
        var gen = Generator();
        Random.seed = 1234;
        gen.generateMode = ArcadeGenerator.GenerateMode.Manual;
        gen.stageSize = new Vector2(3, 4);
        gen.prepare[0].numPiece = 5;
        for (int n = 0; n < 12; n++)
            AssertReachesEdges(Stage(gen).challenge.Split('#').Select(int.Parse).ToList(), 3, 4);
        Assert.Empty(Engine.Errors);
    }

    // Slip: Reset cleared a released direction's priority before removing it by that priority, so it stayed blocked as well
    // as free.
    [Fact]
    public void ResetFreesABlockedDirectionOnce() {
        Generator();
        var cell = new ArcadeTemplate { order = 3 };
        cell.availableMovement.Add(new ArcadeDirectionTemplate { direction = ArcadeDirection.Bottom });
        cell.PrisonDirection(new ArcadeDirectionTemplate { direction = ArcadeDirection.Top });
        Assert.Single(cell.prisonedMovement);
        cell.Reset();
        Assert.Single(cell.availableMovement);
        Assert.Empty(cell.prisonedMovement);
    }

    static GameObjectHelper H => GameObjectHelper.Instance;
    static GameData.GameDataModel D => GameData.Instance.data;

    // the scene without the title: the game's objects awake and started
    static void Scene(GameMode mode) {
        Engine.PrefsPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "rules-" + System.Guid.NewGuid() + ".json");
        PluginStubs.Reset();
        GameScene.Boot();
        Play.Wait(0.1f);
        H.gameMode = mode;
        A.prepareGameStage();
    }

    static void Clear(float budget, float before, float expected) {
        G.singleStageTime = budget;
        G.getComboType();
        Assert.Equal(before + expected, A.pieceCount, 3);
    }

    // Perfect within the budget, by streak (x1.5 ... x3 from the 8th on); Great within 0.18 s a piece over it;
    // Cool later; both reset the streak; a challenge board (mult 2) counts double. Zen pays 1.35 + 0.35 per difficulty
    // step a piece, rounded up, into the score and the balance (twice with the doubler).
    [Fact]
    public void ComboScoring() {
        Scene(GameMode.Arcade);
        G.pieceCount = 10;
        G.stageChallenge = "1#2#3#4#5#6#7#8#9#10";
        float[] coeff = { 1.5f, 2, 2.25f, 2.5f, 2.5f, 2.75f, 2.75f, 3, 3 };
        foreach (var c in coeff) Clear(0.01f, A.pieceCount, 10 * c);
        Assert.Equal(9, G.maxPerfectStreak);
        Clear(-1.7f, A.pieceCount, 10);
        Assert.Equal(0, G.perfectStreak);
        Clear(0.01f, A.pieceCount, 15);
        Clear(-1.9f, A.pieceCount, 7);
        Assert.Equal(new[] { 10, 1, 1 }, new[] { G.perfectCount, G.greatCount, G.coolCount });
        A.mult = 2;
        Clear(0.01f, A.pieceCount, 30);
        Clear(-1, A.pieceCount, 20);
        Assert.Equal(Mathf.CeilToInt(A.pieceCount).ToString(), H.scoreArcade.text);

        H.gameMode = GameMode.Zen;
        A.mult = 1;
        A.pieceCount = 0;
        var balance = D.Balance;
        foreach (var (diff, pay) in new[] { (0, 14), (1, 17), (2, 21) }) {
            H.zenDiff = diff;
            Clear(0.01f, A.pieceCount, pay);
            Assert.Equal(balance += pay, D.Balance);
        }
        D.pointDoubler = 1;
        Clear(0.01f, A.pieceCount, 21);
        Assert.Equal(balance + 42, D.Balance);
        Assert.Empty(Engine.Errors);
    }

    // A board is a challenge (x2) on the small board of levels 14-15 (3x4) and 17-19 (4x4); a level with no generated
    // stage left takes one of the fallback pool; a frenzy's end lowers the level by the pieces cleared in it.
    [Fact]
    public void BoardRequestsAndFrenzyEnd() {
        Scene(GameMode.Arcade);
        foreach (var (level, x, y, mult) in new[] { (13, 3, 4, 1), (14, 3, 4, 2), (14, 4, 4, 1), (15, 3, 4, 2), (16, 4, 4, 1),
                     (17, 4, 4, 2), (19, 4, 4, 2), (19, 4, 5, 1), (20, 4, 5, 1) }) {
            var pool = A.stage[level < 12 ? 0 : level < 16 ? 1 : level < 20 ? 2 : 3].stageDefinition;
            var def = new StageDefinition { challenge = "1#2", color = "green#green", stageSize = new Vector2(x, y), difficulty = level };
            pool.Insert(0, def);
            A.currentDifficulty = level;
            A.repeatNum = 0;
            A.RequestGameStage();
            Assert.Equal(mult, A.mult);
            Assert.Equal("1#2", G.stageChallenge);
            Assert.DoesNotContain(def, pool);
        }
        A.currentDifficulty = 22;
        A.RequestGameStage();
        Assert.Contains(A.predefineStage[3].stageDefinition, d => d.difficulty == 22 && d.challenge == G.stageChallenge);

        H.gameState = GameState.IN_GAME;
        foreach (var (pieces, level) in new[] { (39, 15), (40, 14), (64, 14), (65, 13), (84, 13), (85, 12) }) {
            A.isFrenzy = true;
            A.currentFrenzyTime = 0.01f;
            A.frenzyPieceCount = pieces;
            A.currentDifficulty = 15;
            Play.Wait(0.04f);
            Assert.False(A.isFrenzy);
            Assert.Equal(level, A.currentDifficulty);
        }
        Assert.Empty(Engine.Errors);
    }
}
