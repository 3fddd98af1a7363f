/*
 * Builds the classic mode's objects: the wrapped set pages with their stage lists, the shutter
 * panes, the three board layers with the piece and outline prefabs, the tutorial overlay and the
 * stage controller. BuildClassic creates CreateStage first, because Shutters and Page write into
 * its fields. It sizes the per-set arrays to ten before Page fills slot k, then calls BuildBoard
 * and BuildTutorial. Most references are stored both on goh and on CreateStage, so either can
 * drive the same tween. BuildStageController runs separately under a given parent, and its 40
 * stages per set match the two 20-tile pages built for each set.
 */
using UnityEngine;

// Classic: set selection pages, stage lists, the board panels, the shutters, the tutorial, the board prefabs.
public static partial class GameScene {
    /// <summary>
    /// Set once by BuildClassic and then read by Shutters and Page, which run after that
    /// assignment.
    /// </summary>
    static CreateStage createStage;

    static void BuildClassic() {
        var setSelection = Go("SetSelection", ui);
        goh.setSelection = setSelection;
        var sv = Add<UIScrollView>("ScrollView", setSelection.transform, typeof(UIPanel));
        // The view is clipped to one page: 1125 wide and 2000 tall, centred on the view.
        sv.Get<UIPanel>().baseClipRegion = new Vector4(0, 0, 1125, 2000);
        goh.scrollView = sv;
        // The grid centres on a child and wraps its children, and its ScrollViewCallback is handed
        // the scroll view.
        var grid = Add<UICenterOnChild>("Grid", sv.transform, typeof(ScrollViewCallback), typeof(UIWrapContent));
        goh.ScrollViewCenterer = grid;
        goh.uiwrapper = grid.Get<UIWrapContent>();
        grid.Get<ScrollViewCallback>().scrollview = sv;

        createStage = Add<CreateStage>("CreateStage", setSelection.transform);
        goh.createStage = createStage;
        createStage.dist = new Vector2(230, 250);
        createStage.delayEachPiece = 0.03f;
        // The tile prefab is built before any page.
        createStage.StageListTemplate = StageTile();
        // Shutters writes the pane tweens into createStage, so it must come after the assignment
        // above.
        Shutters();
        // Every per-set array is sized to 10 before Page(grid, i) fills slot i. Changing sets
        // changes the page count and all four arrays together.
        int sets = 10;
        createStage.StageListContainer = new Transform[sets];
        createStage.LockPanel = new GameObject[sets];
        createStage.Note = new GameObject[sets];
        goh.ProgressList = new UISlider[sets];
        goh.ScrollViewItem = new System.Collections.Generic.List<Transform>();
        for (int i = 0; i < sets; i++) Page(grid.transform, i);

        var bullets = Go("Bullets", setSelection.transform, typeof(UIPanel), typeof(TweenAlpha));
        goh.BulletAlpha = bullets.Get<TweenAlpha>();
        // Two page bullets, Bullet0 and Bullet1.
        goh.Bullet = Many(2, i => Add<UISprite>("Bullet" + i, bullets.transform));

        BuildBoard();
        BuildTutorial();

        // the end screen once the last stage of the last set is cleared
        goh.ThankYou = Go("ThankYou", ui);
        Add<UILabel>("Label", goh.ThankYou.transform).text = "Thank you for playing";
        Button<Restart>("Restart", goh.ThankYou.transform, -600);
        goh.ThankYou.SetActive(false);
    }

    // a set page: the set's panel, its symbol, lock, note, nav arrows, progress, and its 40 stage tiles
    static void Page(Transform grid, int k) {
        // Page k sits 1125 * k to the right, one screen width apart for the wrap grid: Set1 is at
        // 0 and Set10 at 10125.
        var page = Go("Set" + (k + 1), grid, typeof(UIPanel), typeof(BoxCollider), typeof(UIDragScrollView), typeof(DragController), typeof(ItemScript));
        page.transform.localPosition = new Vector3(1125 * k, 0, 0);
        goh.ScrollViewItem.Add(page.transform);
        var panel = Go("Panel", page.transform, typeof(UIPanel));
        var dra = Add<DeviceResolutionAdjuster>("DeviceResolutionAdjuster", panel.transform);
        var set = Add<StageListAnimation>("Panel", dra.transform, typeof(UISprite), typeof(BoxCollider), typeof(TweenPosition), typeof(UIDragScrollView));
        // The set panel's collider starts disabled.
        set.Get<BoxCollider>().enabled = false;
        // The panel's tween raises it by 600 from its rest position.
        var tp = set.Get<TweenPosition>();
        tp.from = Vector3.zero;
        tp.to = new Vector3(0, 600, 0);
        set.Line = Add<TweenScale>("Line", set.transform, typeof(UISprite));
        set.Line2 = Add<TweenScale>("Line2", set.transform, typeof(UISprite));
        // Both lines start hidden.
        set.Line.gameObject.SetActive(false);
        set.Line2.gameObject.SetActive(false);
        set.Symbol = Add<UISprite>("Symbol", set.transform, typeof(TweenScale), typeof(TweenRotation));
        set.SymbolScale = set.Symbol.Get<TweenScale>();
        set.SymbolRot = set.Symbol.Get<TweenRotation>();
        set.SymbolLabel = Add<UILabel>("Label", set.Symbol.transform);
        // Symbol and Symbol2 both show the set number through Roman.ToRoman(k + 1).
        set.SymbolLabel.text = Roman.ToRoman(k + 1);
        set.Symbol2 = Add<UISprite>("Symbol2", set.transform, typeof(TweenScale));
        set.SymbolScale2 = set.Symbol2.Get<TweenScale>();
        set.SymbolLabel2 = Add<UILabel>("Label", set.Symbol2.transform);
        set.SymbolLabel2.text = Roman.ToRoman(k + 1);
        var white = Add<UISprite>("White", set.transform, typeof(TweenScale), typeof(TweenAlpha));
        set.WhiteScale = white.Get<TweenScale>();
        set.WhiteAlpha = white.Get<TweenAlpha>();
        set.WhiteScale2 = Add<TweenScale>("White2", set.transform, typeof(UISprite));

        // The note starts inactive, and its fade begins at 0. The same object is held by the set
        // animation and by createStage.Note[k].
        var note = Add<UILabel>("Note", dra.transform, typeof(TweenAlpha), typeof(Note));
        note.Get<TweenAlpha>().from = 0;
        note.gameObject.SetActive(false);
        set.Note = note.gameObject;
        createStage.Note[k] = note.gameObject;
        var nav = Add<UIPanel>("Nav", dra.transform, typeof(TweenAlpha));
        nav.Get<TweenAlpha>().from = 0;  // the arrows start shown; a drag fades them out and the centred page's fade back in
        set.Nav = nav.gameObject;
        page.Get<ItemScript>().nav = nav.Get<TweenAlpha>();
        // The left arrow goes at x -450 and the right at 450, and each is told its page index k.
        foreach (var d in new[] { NavController.Direction.Left, NavController.Direction.RIght }) {
            var arrow = Add<NavController>(d == NavController.Direction.Left ? "Left" : "Right", nav.transform, typeof(UISprite), typeof(BoxCollider));
            arrow.direction = d;
            arrow.transform.localPosition = new Vector3(d == NavController.Direction.Left ? -450 : 450, 0, 0);
            arrow.childNum = k;
        }
        // The lock fades to 0, so playing its tween forward clears it from view;
        // createStage.LockPanel[k] holds it.
        var lockPanel = Go("Lock", dra.transform, typeof(UISprite), typeof(TweenAlpha));
        lockPanel.Get<TweenAlpha>().to = 0;
        createStage.LockPanel[k] = lockPanel;
        goh.ProgressList[k] = Add<UISlider>("Progress", dra.transform);

        // two pages of 20 tiles that scroll sideways, the page bullets following the centred one
        var list = Go("StageListContainer", panel.transform, typeof(UIScrollView), typeof(UIPanel));
        createStage.StageListContainer[k] = list.transform;
        var wrap = Go("UIWrap", list.transform, typeof(BulletController));
        // Tile pages 0 and 1 sit at x 0 and 1125, each with a Widget child at (-345, 400).
        for (int q = 0; q < 2; q++) {
            var p = Go(q.ToString(), wrap.transform);
            p.transform.localPosition = new Vector3(1125 * q, 0, 0);
            Go("Widget", p.transform, typeof(UIPanel)).transform.localPosition = new Vector3(-345, 400, 0);
        }

        var line = Go("PanelLine", panel.transform);
        set.PanelLine = line;
        // The back control combines a TweenScale, a sprite, a collider and
        // StageListAnimationReverse. It is placed at (-450, 850) and inactive at start.
        var back = Add<TweenScale>("Back", line.transform, typeof(UISprite), typeof(BoxCollider), typeof(StageListAnimationReverse));
        back.transform.localPosition = new Vector3(-450, 850, 0);
        Add<UILabel>("Label", back.transform).text = "Back";
        set.Back = back;
        back.gameObject.SetActive(false);
    }

    // the stage tile prefab that CreateStage copies 40 times per set
    static GameObject StageTile() {
        // Tiles start at alpha 0 and their TweenAlpha runs from 0 to 1, so each copy stays
        // invisible until its fade plays.
        var tile = Prefab("StageTile", typeof(UIWidget), typeof(GoToStage), typeof(TweenPosition), typeof(TweenAlpha), typeof(BoxCollider), typeof(UIDragScrollView));
        var t = Add<UISprite>("Tile", tile.transform);
        Add<UILabel>("Label", t.transform);
        Add<UISprite>("Stars", tile.transform);
        Add<UISprite>("Sprite", tile.transform);
        tile.Get<UIWidget>().alpha = 0;
        var a = tile.Get<TweenAlpha>();
        a.from = 0;
        a.to = 1;
        return Asset(tile);
    }

    // the shutter panes closing and opening over stage changes
    static void Shutters() {
        // Six panes, in black, white and grey pairs, each a sprite with position and rotation
        // tweens.
        var bp = Go("BlackPanel", ui, typeof(UIPanel));
        goh.BlackPanel = bp.Get<UIPanel>();
        TweenPosition P(string n) => Add<TweenPosition>(n, bp.transform, typeof(TweenRotation), typeof(UISprite));
        var b1 = P("Black1"); var b2 = P("Black2"); var w1 = P("White1"); var w2 = P("White2"); var g1 = P("Grey1"); var g2 = P("Grey2");
        // Each tween is stored on both goh and createStage, so either one moves the same pane.
        goh.Black1Pos = createStage.posb1 = b1; goh.Black1Rot = createStage.rotb1 = b1.Get<TweenRotation>();
        goh.Black2Pos = createStage.posb2 = b2; goh.Black2Rot = createStage.rotb2 = b2.Get<TweenRotation>();
        goh.White1Pos = createStage.posw1 = w1; goh.White1Rot = createStage.rotw1 = w1.Get<TweenRotation>();
        goh.White2Pos = createStage.posw2 = w2; goh.White2Rot = createStage.rotw2 = w2.Get<TweenRotation>();
        goh.Grey1Pos = createStage.posg1 = g1; goh.Grey1Rot = createStage.rotg1 = g1.Get<TweenRotation>();
        goh.Grey2Pos = createStage.posg2 = g2; goh.Grey2Rot = createStage.rotg2 = g2.Get<TweenRotation>();
    }

    // the three board layers (pieces, guide lines, links), each with two sub-panels for the outgoing and incoming boards
    static void BuildBoard() {
        // Each layer starts at x 750 and can slide to -750 at height 1050. Sub-panel a sits at the
        // layer's origin and b one screen width (1125) to its right.
        Transform Layer(string name, out Transform a, out Transform b) {
            var l = Add<TweenPosition>(name, board, typeof(TweenScale));
            l.transform.localPosition = new Vector3(750, 1050, 0);
            l.from = new Vector3(750, 1050, 0);
            l.to = new Vector3(-750, 1050, 0);
            // Exactly two TweenPosition and two TweenScale on each sub-panel, which
            // BoardSwapTweens addresses as [0] and [1].
            a = Go("a", l.transform, typeof(TweenPosition), typeof(TweenPosition), typeof(TweenScale), typeof(TweenScale)).transform;
            b = Go("b", l.transform, typeof(TweenPosition), typeof(TweenPosition), typeof(TweenScale), typeof(TweenScale)).transform;
            b.localPosition = new Vector3(1125, 0, 0);
            return l.transform;
        }
        // Layers are made in the order checker, guide line, piece, and the out parameters write
        // straight into goh's sub-panel fields.
        goh.CheckerPanel = Layer("CheckerPanel", out goh.SubCheckerPanel, out goh.SubCheckerPanel2);
        goh.DummyLinePanel = Layer("DummyLinePanel", out goh.SubDummyLinePanel, out goh.SubDummyLinePanel2);
        goh.PiecePanel = Layer("PiecePanel", out goh.SubPiecePanel, out goh.SubPiecePanel2);
        // CacheCheckerPanel is a plain child of board, with none of the sliding tweens.
        goh.CacheCheckerPanel = Go("CacheCheckerPanel", board).transform;
        // These are the layers' own TweenScale components, separate from the sub-panels' swap
        // tweens.
        goh.scalePiecePanel = goh.PiecePanel.Get<TweenScale>();
        goh.scaleDummyLine = goh.DummyLinePanel.Get<TweenScale>();
        goh.scaleChecker = goh.CheckerPanel.Get<TweenScale>();
        goh.Background = S<TweenScale>("Background").transform;
        goh.PerfectGreatCoolContainer = Go("PerfectGreatCool", ui).transform;

        // One piece template and three outline templates; only Outline2 despawns when its fade
        // ends.
        goh.PieceTemplate = Piece();
        goh.OutlineTemplate = Outline("Outline", false);
        goh.OutlineTemplate2 = Outline("Outline2", true);
        goh.OutlineTemplate3 = Outline("Outline3", false);
    }

    static GameObject Piece() {
        var p = Prefab("GamePieceTemplate", typeof(UISprite), typeof(BoxCollider), typeof(TweenPosition), typeof(GamePieceController));
        // LayerMask.NameToLayer returns -1 when no layer has that name, so the project must define
        // a Piece layer.
        p.layer = LayerMask.NameToLayer("Piece");
        // The tap area is 200 by 200.
        p.Get<BoxCollider>().size = new Vector3(200, 200, 1);
        var gpc = p.Get<GamePieceController>();
        // The glow's particle child starts inactive.
        gpc.Glow = Go("Glow", p.transform, typeof(ParticleSystem));
        gpc.Glow.SetActive(false);
        gpc.Outline = Missing();
        return Asset(p);
    }

    static GameObject Outline(string name, bool despawns) {
        var o = Prefab(name, typeof(UISprite), typeof(TweenAlpha), typeof(TweenScale));
        var a = o.Get<TweenAlpha>();
        // Every outline fades from 1 to 0; what happens when the fade ends depends on despawns.
        a.from = 1;
        a.to = 0;
        // EventDelegate calls its method by name, so OutlineController2.despawn and
        // OutlineController.check must keep those exact names.
        if (despawns) a.onFinished.Add(new EventDelegate(o.AddComponent<OutlineController2>(), "despawn"));
        else {
            // Outlines that do not despawn get an OutlineController wired to their own sprite,
            // fade and scale.
            var oc = o.AddComponent<OutlineController>();
            oc.sprite = o.Get<UISprite>();
            oc.alpha = a;
            oc.scale = o.Get<TweenScale>();
            a.onFinished.Add(new EventDelegate(oc, "check"));
        }
        return Asset(o);
    }

    // the hint text and the pointing hand (its own panel), in the tutorial's units
    static void BuildTutorial() {
        var tutorial = Go("Tutorial", ui).transform;
        // The root is scaled by 0.15 on x and y, so positions under it are in its own units. The
        // hint text sits on the root and the hand inside the panel.
        tutorial.localScale = new Vector3(0.15f, 0.15f, 1);
        var panel = Go("TutorialPanel", tutorial, typeof(UIPanel));
        goh.TutorialPanel = panel;
        var text = Add<TweenAlpha>("TutorialText", tutorial, typeof(UIWidget));
        goh.TutorialPanelText = text;
        goh.TutorialLabel = Add<UILabel>("Label", text.transform);
        goh.TutorialCurrency = Add<UISprite>("Currency", text.transform);
        var touch = Add<TweenPosition>("Touch", panel.transform, typeof(TweenAlpha), typeof(UISprite));
        goh.TutorialTouchPos = touch;
        goh.TutorialTouchAlpha = touch.Get<TweenAlpha>();
    }

    static void BuildStageController(Transform m) {
        // Built under the given parent, with an AudioSource on the same object.
        var gsc = Add<GameStageController>("GameStageController", m, typeof(AudioSource));
        // 40 stages per set, matching the two 20-tile pages each set page holds.
        gsc.StagePerSets = 40;
        gsc.colorList = new System.Collections.Generic.List<string> { "green", "orange", "red" };
        // The stage list stays unset if the StageList prefab cannot be loaded.
        var list = Resources.Load("Prefabs/StageList") as GameObject;
        if (list != null) gsc.stageList = list.GetComponent<StageListController>();
        // The guide line prefab is a widget with a single sprite child.
        var line = Prefab("DummyLine", typeof(UIWidget));
        Add<UISprite>("Sprite", line.transform);
        gsc.DummyLine = Asset(line);
        var checker = Prefab("Checker", typeof(UISprite), typeof(BoxCollider), typeof(CheckerStatus), typeof(CheckerController));
        // Like pieces, checkers need a named layer to exist; otherwise NameToLayer gives -1.
        checker.layer = LayerMask.NameToLayer("Checker");
        var status = checker.Get<CheckerStatus>();
        // from and to both start on the same transform.
        status.from = status.to = Missing().transform;
        gsc.Checker = Asset(checker);
    }
}
