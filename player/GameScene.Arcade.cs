/*
 * Builds the arcade and zen home screens, the in-game bar, the score boards and the arcade
 * generator, wiring each new component into the shared goh helper and into the other scripts.
 * BuildArcade calls BuildInGame, BuildScoreBoards and BoardSwapTweens at its end. The first two
 * hand playArcade and playZen to the retry and score scripts, so both buttons must be set before
 * them. BoardSwapTweens fills the tweens that BuildBoard gave each board sub-panel. BuildArcade
 * reads the mode circles, goh.Container with its Arcade and Store children, and goh.setSelection,
 * so the menu and classic builders must run before it. BuildGenerator is not called from here and
 * takes the parent to hang the generator on.
 */
using UnityEngine;

// Arcade and zen homes, the in-game bar (items, options), score boards, the generator.
public static partial class GameScene {
    /// <summary>
    /// Static so that BuildInGame and BuildScoreBoards, which run after these are set, can give
    /// them to the retry button (both) and to the arcade score board (playArcade's fade).
    /// </summary>
    static GoToStageArcade playArcade;
    static GoToStageZen playZen;

    static void BuildArcade() {
        var arcade = Go("ArcadePanel", ui);
        goh.ArcadePanel = arcade;
        // The home panel's TweenAlpha becomes goh.HomeAlpha, the single fade for the whole arcade
        // home.
        var home = Go("HomeArcade", arcade.transform, typeof(UIPanel), typeof(TweenAlpha));
        goh.HomeArcade = home;
        goh.HomeAlpha = home.Get<TweenAlpha>();
        goh.HomeAlpha.from = 0;  // the home starts shown; leaving it for the tutorial or the leaderboard fades it out
        // The title carries its own position and fade tweens, and every mode circle is given them
        // below.
        var title = Add<UILabel>("Title", home.transform, typeof(TweenPosition), typeof(TweenAlpha));
        title.text = "Arcade";
        // Play stays beside the home, which a run hides: it fades in on the home and on the leaderboard after a run
        playArcade = Button<GoToStageArcade>("PlayZ", arcade.transform, -950, "Play");
        playArcade.gameObject.AddComponent<TweenPosition>();
        // The outline is a child holding scale, fade and sprite; the play button reaches it
        // through outlineScale and through the TweenAlpha on the same child.
        playArcade.outlineScale = Add<TweenScale>("Outline", playArcade.transform, typeof(TweenAlpha), typeof(UISprite));
        playArcade.outlineAlpha = playArcade.outlineScale.Get<TweenAlpha>();
        // The last and best score labels share one widget, and both the circles and the back
        // button are given its tweens.
        var boardPanel = Add<UIWidget>("Board", home.transform, typeof(TweenPosition), typeof(TweenAlpha));
        Add<UILabel>("LastLabel", boardPanel.transform).text = "Last";
        goh.lastScore = Add<UILabel>("LastScore", boardPanel.transform);
        Add<UILabel>("BestLabel", boardPanel.transform).text = "Best";
        goh.bestScore = Add<UILabel>("BestScore", boardPanel.transform);
        // The lock goes under the circle named Arcade that BuildMenu placed in goh.Container;
        // FindChild looks it up by that name, so the two names must stay in step.
        goh.arcadeLock = Add<UISprite>("ArcadeLock", goh.Container.transform.FindChild("Arcade"));
        // Each circle gets the arcade title, play and board tweens, plus the common set from
        // MenuTweens. SetSelection is only filled once BuildClassic has run.
        foreach (var c in new[] { classicCircle, arcadeCircle, zenCircle }) {
            MenuTweens(c);
            c.SetSelection = goh.setSelection;
            c.arcTitlePos = title.Get<TweenPosition>();
            c.arcTitleAlpha = title.Get<TweenAlpha>();
            c.arcPlayPos = playArcade.Get<TweenPosition>();
            c.arcPlayAlpha = playArcade.Get<TweenAlpha>();
            c.boardPos = boardPanel.Get<TweenPosition>();
            c.boardAlpha = boardPanel.Get<TweenAlpha>();
        }
        // The back button is given the same circles, store fade and arcade tweens that the circles
        // hold, so it can reach every object they animate.
        var back = Button<BackToMainMenu>("BackButton", ui, 850, "Back");
        goh.backToMainMenu = back;
        goh.BackButton = back.Get<TweenAlpha>();
        back.Play = classicCircle.transform;
        back.Store = zenCircle.transform;
        back.Arc = arcadeCircle.transform;
        back.RealStoreAlpha = goh.Container.transform.FindChild("Store").Get<TweenAlpha>();
        back.arcPlayAlpha = playArcade.Get<TweenAlpha>();
        back.arcPlayPos = playArcade.Get<TweenPosition>();
        back.boardAlpha = boardPanel.Get<TweenAlpha>();
        back.boardPos = boardPanel.Get<TweenPosition>();

        // leaderboard, social, tutorial carousel
        var social = Add<UIPanel>("StoreAndSocial", arcade.transform, typeof(TweenAlpha));
        goh.StoreAndSocial = social.Get<TweenAlpha>();
        Button<ShowLeaderboard>("Leaderboard", social.transform, 0);
        goh.showSocial = Button<ShowSocial>("Social", social.transform, 0);
        goh.showTutorial = Button<ShowTutorial>("Tutorial", social.transform, 0);
        var lb = Slide(Add<TweenPosition>("LeaderboardContainer", arcade.transform));
        goh.LeaderboardContainer = lb;
        goh.weekLabel = Add<UILabel>("Week", lb.transform);
        goh.weekLabel.text = "Week";
        goh.alltimeLabel = Add<UILabel>("AllTime", lb.transform);
        goh.alltimeLabel.text = "All time";
        goh.leaderboardGrid = Go("Grid", lb.transform);
        // Ten rows, 120 apart, counting down from y 600: row 0 sits at 600 and row 9 at -480. Each
        // row holds labels named rank, name and score.
        for (int i = 0; i < 10; i++) {
            var row = Go("Row" + i, goh.leaderboardGrid.transform);
            row.transform.localPosition = new Vector3(0, 600 - 120 * i, 0);
            foreach (var n in new[] { "rank", "name", "score" }) Add<UILabel>(n, row.transform);
        }
        // There is one empty-state object per leaderboard source; the Facebook one has a note and
        // a sprite, and the Google one has no children here.
        goh.emptyFBLeaderboard = Go("EmptyFacebook", lb.transform);
        goh.emptyFBLeaderboardNote = Add<UILabel>("Note", goh.emptyFBLeaderboard.transform);
        goh.emptyFBLeaderboardSprite = Go("Sprite", goh.emptyFBLeaderboard.transform, typeof(UISprite)).transform;
        goh.emptyGoogleLeaderboard = Go("EmptyGoogle", lb.transform);
        var socialPanel = Add<UIPanel>("SocialContainer", arcade.transform, typeof(TweenAlpha));
        goh.SocialContainer = socialPanel.Get<TweenAlpha>();
        // The Facebook button keeps SocialController's default socialTypes; only the Google button
        // sets it, to SocialType.Google.
        goh.fbSprite = Button<SocialController>("Facebook", socialPanel.transform, 200).Get<UISprite>();
        var google = Button<SocialController>("Google", socialPanel.transform, 0);
        google.socialTypes = SocialType.Google;
        goh.googleSprite = google.Get<UISprite>();
        var tut = Add<UIPanel>("CarouselTutorial", arcade.transform, typeof(TweenAlpha));
        goh.CarouselTutorial = tut.Get<TweenAlpha>();
        // Pages are dragged through the UIDragScrollView and collider on each page, which scrolls
        // this ScrollView.
        var carousel = Add<UIScrollView>("ScrollView", tut.transform, typeof(UIPanel));
        var pages = Go("Carousel", carousel.transform, typeof(CarouselItemController));
        var bullets = Go("Bullet", tut.transform);
        // Four pages, one screen width (1125) apart, at x 0, 1125, 2250 and 3375. They are
        // labelled Tutorial 1/4 to 4/4, each with one bullet under Bullet.
        for (int i = 0; i < 4; i++) {
            var page = Go("Page" + i, pages.transform, typeof(BoxCollider), typeof(UIDragScrollView));
            page.transform.localPosition = new Vector3(1125 * i, 0, 0);
            Add<UILabel>("Label", page.transform).text = "Tutorial " + (i + 1) + "/4";
            Add<UISprite>("Bullet" + i, bullets.transform);
        }

        // zen home
        var zen = Go("ZenPanel", ui);
        goh.ZenPanel = zen;
        // Unlike the arcade panel, the zen home starts inactive.
        zen.SetActive(false);
        goh.zenDiffLabel = Add<UILabel>("Difficulty", zen.transform);
        // Play shows once Zen mode is bought (GameObjectHelper.ZenOwned); until then the purchase prompt and its store button
        goh.zenPurchased = Go("Purchased", zen.transform);
        goh.zenNotPurchased = Go("NotPurchased", zen.transform);
        goh.ZenPurchaseAlpha = Add<UILabel>("BuyZen", goh.zenNotPurchased.transform, typeof(TweenAlpha)).Get<TweenAlpha>();
        goh.ZenPurchaseAlpha.GetComponent<UILabel>().text = "Zen mode";
        // The store button's GameObject gets a TweenAlpha, stored as goh.StoreZen, so the button
        // fades separately from the prompt label above.
        goh.StoreZen = Button<GoToStore2>("StoreZen", goh.zenNotPurchased.transform, -950, "Store").gameObject.AddComponent<TweenAlpha>();
        playZen = Button<GoToStageZen>("PlayZen", goh.zenPurchased.transform, -950, "Play");
        playZen.outlineScale = Add<TweenScale>("Outline", playZen.transform, typeof(TweenAlpha), typeof(UISprite));
        playZen.outlineAlpha = playZen.outlineScale.Get<TweenAlpha>();
        // goh.PlayZen is the play button's own fade, separate from the outline fade kept on
        // playZen.
        goh.PlayZen = playZen.Get<TweenAlpha>();
        // Easier and Harder share y -600 and differ only in point, -1 and +1.
        Button<ZenDiffController>("Easier", zen.transform, -600).point = -1;
        Button<ZenDiffController>("Harder", zen.transform, -600).point = 1;
        // Three pin sprites, Pin0 to Pin2, held in goh.difficultyPin.
        goh.difficultyPin = Many(3, i => Add<UISprite>("Pin" + i, zen.transform));

        // Order matters here. The in-game bar and the score boards read playArcade and playZen,
        // set above, and BoardSwapTweens needs the sub-panels that BuildBoard made.
        BuildInGame();
        BuildScoreBoards();
        BoardSwapTweens();
    }

    // arcade board change: on each sub-panel [0] brings its board in from the right, [1] takes it out to the left
    static void BoardSwapTweens() {
        // Layer in BuildBoard gave each sub-panel exactly two TweenPosition and two TweenScale
        // components; indexes 0 and 1 depend on that count and on the order they were added.
        foreach (var p in new[] { goh.SubPiecePanel, goh.SubPiecePanel2, goh.SubDummyLinePanel, goh.SubDummyLinePanel2, goh.SubCheckerPanel, goh.SubCheckerPanel2 }) {
            var pos = p.GetComponents<TweenPosition>();
            var scale = p.GetComponents<TweenScale>();
            // pos[0] runs from x 1125 to 0 and pos[1] from 0 to -1125, one screen width each way,
            // so the incoming board ends where the outgoing one started.
            pos[0].from = new Vector3(1125, 0, 0);
            pos[0].to = pos[1].from = Vector3.zero;
            pos[1].to = new Vector3(-1125, 0, 0);
            // Only the small end of each scale is set: the incoming scale starts at 0.8 and the
            // outgoing one ends at 0.8. Their other ends keep whatever the tweens already held.
            scale[0].from = scale[1].to = new Vector3(0.8f, 0.8f, 0.8f);
            // Both position tweens and both scale tweens last 0.5 s, so the two boards move in
            // step.
            for (int i = 0; i < 2; i++) pos[i].duration = scale[i].duration = 0.5f;
        }
    }

    // the bar over a board: time and moves, items, the option and quit boxes
    static void BuildInGame() {
        var hud = Go("InGame", ui);
        var items = Add<UIPanel>("ItemPanel", hud.transform, typeof(TweenAlpha));
        goh.ItemPanel = items.Get<TweenAlpha>();
        var sub = Go("Items", items.transform);
        goh.itemSubContainer = sub.transform;
        // The ColorSolution, Trackback and Skip items share this one MenuCollider, and each is
        // given the item panel as its container.
        var collider = Add<BoxCollider>("MenuCollider", hud.transform);
        // ColorSolution and Trackback animate at speed 0.2. Skip gets a container and a collider
        // but keeps its own Animate and speed, and TimeExtender gets neither.
        var solution = Add<ItemColorSolution>("ColorSolution", sub.transform, typeof(UISprite), typeof(BoxCollider));
        solution.container = items;
        solution.MenuCollider = collider;
        solution.Animate = true;
        solution.speed = 0.2f;
        goh.itemColorSolution = solution;
        // Each count label is wrapped in a one-element array, the shape that the goh fields take.
        goh.colorText = new[] { Add<UILabel>("Count", solution.transform) };
        var trackback = Add<Trackback>("Trackback", sub.transform, typeof(UISprite), typeof(BoxCollider));
        trackback.container = items;
        trackback.MenuCollider = collider;
        trackback.Animate = true;
        trackback.speed = 0.2f;
        goh.trackback = trackback;
        goh.trackText = new[] { Add<UILabel>("Count", trackback.transform) };
        var skip = Add<SkipArcade>("Skip", sub.transform, typeof(UISprite), typeof(BoxCollider));
        skip.container = items;
        skip.MenuCollider = collider;
        goh.skipArcade = skip;
        goh.skipText = new[] { Add<UILabel>("Count", skip.transform) };
        var time = Add<TimeExtender>("TimeExtender", sub.transform, typeof(UISprite), typeof(BoxCollider));
        goh.timeExtender = time;
        // The time extender's count label is kept both on its own, as labelTimeExt, and inside the
        // array.
        goh.labelTimeExt = Add<UILabel>("Count", time.transform);
        goh.timeExtenderText = new[] { goh.labelTimeExt };

        var bar = Add<UIPanel>("TimeMoves", hud.transform, typeof(TweenAlpha));
        goh.TimeMoves = bar.Get<TweenAlpha>();
        goh.TimeText = Add<UILabel>("Time", bar.transform, typeof(TweenPosition), typeof(TweenScale));
        goh.TimePos = goh.TimeText.Get<TweenPosition>();
        goh.TimeScale = goh.TimeText.Get<TweenScale>();
        goh.TimeSprite = Add<UISprite>("TimeSprite", bar.transform);
        goh.MovesText = Add<UILabel>("Moves", bar.transform, typeof(TweenPosition), typeof(TweenScale));
        goh.MovesPos = goh.MovesText.Get<TweenPosition>();
        goh.MovesScale = goh.MovesText.Get<TweenScale>();
        goh.stageLbl = Add<UILabel>("StageLabel", hud.transform, typeof(TweenAlpha));
        goh.StageLblPanel = goh.stageLbl.Get<TweenAlpha>();
        // The arcade score label lives in the item panel, so it fades with the items.
        goh.scoreArcade = Add<UILabel>("Score", items.transform);

        goh.MenuButton = Add<TweenAlpha>("MenuButton", hud.transform, typeof(UISprite));
        goh.Fade = Add<TweenAlpha>("Fade", hud.transform, typeof(UISprite));
        var option = Add<UIPanel>("OptionBox", hud.transform, typeof(TweenAlpha));
        goh.OptionBox = option.Get<TweenAlpha>();
        // Retry holds both play buttons, so one option box serves both arcade and zen runs.
        var retry = Button<RetryController>("Retry", option.transform, 200);
        retry.go = playArcade;
        retry.gozen = playZen;
        Button<ExitStageButtonController>("Quit", option.transform, 0);
        // The confirm box has a fade and a position tween, stored as ConfirmBox and ConfirmBox2.
        var confirm = Add<UIPanel>("ConfirmBox", hud.transform, typeof(TweenAlpha), typeof(TweenPosition));
        goh.ConfirmBox = confirm.Get<TweenAlpha>();
        goh.ConfirmBox2 = confirm.Get<TweenPosition>();
        Button<YesQuitController>("Yes", confirm.transform, 0);
        Button<CancelQuitController>("No", confirm.transform, -200);
    }

    static void BuildScoreBoards() {
        var score = Add<ScoreBoardAnimation>("ScorePanel", ui, typeof(UIPanel), typeof(TweenPosition));
        goh.ScorePanel = score;
        score.Board = Slide(score.Get<TweenPosition>());
        score.Glow = Add<TweenAlpha>("Glow", score.transform, typeof(UISprite));
        // Labels are assigned by reflection, so each string must name a public field of
        // ScoreBoardAnimation. GetField returns null for an unknown name, and calling SetValue on
        // that null throws.
        foreach (var f in new[] { "CurrentMovesText", "CurrentTimeText", "TotalMovesText", "TotalTimeText", "StageLabel", "Balance", "GainedBalance", "x2" })
            typeof(ScoreBoardAnimation).GetField(f).SetValue(score, Add<UILabel>(f, score.transform));
        Button<NextStageAnimation>("Next", score.transform, -600).score = score;
        // Next and Retry both use NextStageAnimation tied to the same panel; Retry differs only in
        // stageMod -1.
        var retry = Button<NextStageAnimation>("Retry", score.transform, -800);
        retry.score = score;
        retry.stageMod = -1;

        var arcade = Add<ArcadeScoreAnimation>("ArcadeScoreboard", ui, typeof(TweenPosition));
        goh.arcadescoreanimation = arcade;
        // goh.ArcadeScoreboard holds what Slide returns for the board's TweenPosition, while
        // goh.arcadescoreanimation holds the script itself.
        goh.ArcadeScoreboard = Slide(arcade.Get<TweenPosition>());
        arcade.arcPlayAlpha = playArcade.Get<TweenAlpha>();
        // The same reflection rule applies here: each name must match a public field of
        // ArcadeScoreAnimation exactly.
        foreach (var f in new[] { "Score", "Balance", "GainedBalance", "Streak", "Perfect", "Great", "Cool" })
            typeof(ArcadeScoreAnimation).GetField(f).SetValue(arcade, Add<UILabel>(f, arcade.transform));
        goh.tipsContent = Add<UILabel>("Tip", arcade.transform);
        // The currency sprite is a child of the tip label, so it moves with it.
        goh.tipsCur = Add<UISprite>("TipCurrency", goh.tipsContent.transform);
        var board = Button<ShowLeaderboard>("Leaderboard", arcade.transform, -700);
        board.showPlay = true;
        goh.showLeaderboardScript = board;  // the back key on the score board opens the board as this button does
        // The button's collider is kept separately on goh, so it can be reached without going
        // through the script.
        goh.leaderboardClicker = board.Get<BoxCollider>();
        // the share buttons, kept out of the screenshot they post
        goh.containerSocial = Add<UIWidget>("Share", arcade.transform);
        Share(goh.containerSocial.transform, -850);

        // The pop-up carries two TweenScale components; only its TweenAlpha is kept on goh.
        var notif = Add<UIPanel>("NotifArcadePop", ui, typeof(TweenAlpha), typeof(TweenScale), typeof(TweenScale));
        goh.NotifArcadePop = notif.Get<TweenAlpha>();
        Add<UILabel>("Label", notif.transform).text = "Arcade unlocked";
        // Both answers point at the arcade circle; only Yes sets yes to true.
        var yes = Button<NotifArcadeController>("Yes", notif.transform, -300);
        yes.startCircle = arcadeCircle;
        yes.yes = true;
        Button<NotifArcadeController>("No", notif.transform, -500).startCircle = arcadeCircle;
    }

    static void BuildGenerator(Transform m) {
        var gen = Add<ArcadeGenerator>("ArcadeGenerator", m);
        // The generator gets eight StageListController components on its own object and three
        // preparation templates, each with an empty challenge list.
        for (int i = 0; i < 8; i++) gen.gameObject.AddComponent<StageListController>();
        gen.prepare = Many(3, i => new PreparationTemplate { challenge = new System.Collections.Generic.List<int>() });
        // Resources.Load returns null when the prefab is absent, and the cast yields null for a
        // non-GameObject. In either case an ArcadePredefine object with eight StageListControllers
        // is built and passed to Asset instead.
        var pool = Resources.Load("Prefabs/ArcadePredefine") as GameObject;
        if (pool == null) {
            pool = Prefab("ArcadePredefine");
            for (int i = 0; i < 8; i++) pool.AddComponent<StageListController>();
            Asset(pool);
        }
        gen.predefinePrefab = pool;
        var frenzy = Resources.Load("Prefabs/FrenzyList") as GameObject;
        // With no FrenzyList prefab, frenzyStageList keeps whatever value it already had.
        if (frenzy != null) gen.frenzyStageList = frenzy.GetComponent<StageListController>();
        // the words the clear and the time extender flash
        foreach (var (go, text) in new[] { (goh.Perfect, "Perfect"), (goh.Great, "Great"), (goh.Cool, "Cool"), (goh.TimeAdded, "+15") })
            go.GetComponent<UILabel>().text = text;
    }

    // the Facebook and Twitter buttons that post the score's screenshot
    static void Share(Transform parent, float y) {
        foreach (var type in new[] { SocialType.Facebook, SocialType.Twitter }) {
            // Button places both at x 0; the next line moves Facebook to x -200 and Twitter to 200
            // at the same y. The enum name serves as both object name and caption.
            var b = Button<ShareHighScore>(type.ToString(), parent, y, type.ToString());
            b.transform.localPosition = new Vector3(type == SocialType.Facebook ? -200 : 200, y, 0);
            b.type = type;
            b.textToShare = "My arcade score";
        }
    }
}
