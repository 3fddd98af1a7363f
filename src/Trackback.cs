/// <summary>
/// A drag-and-drop item that, when dropped on a game piece, undoes every recorded move made with
/// that piece's colour. On release it snaps back and checks pause, stock and target, then spends
/// one use and logs an analytics event. It then walks the parallel solution and colorsolution lists
/// to strip the matching steps and the connector sprites that join those pieces. With Animate off,
/// pieces and connectors are reset at once. With Animate on, they are gathered into the piece, chk
/// and chksize lists, and StartAnimate shrinks the connectors one at a time before ColorCheck runs.
/// </summary>
public class Trackback : UIDragDropItem {
    private UnityEngine.Vector3 pos;

    private System.Collections.Generic.List<UISprite> chk;

    private System.Collections.Generic.List<float> chksize;

    private System.Collections.Generic.List<GamePieceController> piece;

    public bool Animate;

    public float speed;

    public UnityEngine.BoxCollider MenuCollider;

    public bool OneTimePass;

    public UIPanel container;

    private int dist = 330;

    protected override void Start() {
        base.Start();
        // Home position that the item returns to on release and on Reset.
        pos = transform.localPosition;
    }

    public void Reset() {
        OneTimePass = false;
        transform.localPosition = pos;
    }

    protected override void OnDragDropStart() {
        // Outside play the item cannot be picked up unless the tutorial pass is set.
        if (GameObjectHelper.Instance.gameState == GameState.IN_GAME || OneTimePass) {
            container.widgetsAreStatic = false;
            base.OnDragDropStart();
        }
    }

    private System.Collections.IEnumerator re() {
        // Waits one frame so the snapped-back position is drawn before the panel is made static
        // again.
        yield return null;
        container.widgetsAreStatic = true;
    }

    private void PlayFailSound() {
        if (!GameObjectHelper.Instance.sound.mute) {
            GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemFailSound);
        }
    }

    protected override void OnDragDropRelease(UnityEngine.GameObject surface) {
        transform.localPosition = pos;
        StartCoroutine("re");
        base.OnDragDropRelease(surface);

        GameObjectHelper helper = GameObjectHelper.Instance;
        if (helper.isPause) {
            return;
        }

        if (GameData.Instance.data.trackback < 1 && !OneTimePass) {
            helper.ShowSimpleNotif("Not enough Item");
            helper.UpdateItemText();
            helper.ShowStore(true);
            PlayFailSound();
            return;
        }

        if (surface == null) {
            return;
        }

        GamePieceController target = surface.GetComponent<GamePieceController>();
        if (target == null) {
            return;
        }

        if (target.targetcolor == "rainbow") {
            helper.ShowSimpleNotif("[ffb628]Traceback[-] can only be used on either blue, orange, or red piece");
            PlayFailSound();
            return;
        }

        if (target.isHint) {
            PlayFailSound();
            return;
        }

        GameStageController stage = GameStageController.Instance;
        string color = target.targetcolor;

        if (color == string.Empty) {
            helper.ShowSimpleNotif("There is no moves to be returned");
            PlayFailSound();
            return;
        }

        if (!stage.colorsolution.Contains(color)) {
            PlayFailSound();
            return;
        }

        if (OneTimePass) {
            OneTimePass = false;
            helper.StartCoroutine("tutorialloop");
        }

        stage.currentcolor = color;
        // The tutorial pass lets a use through with none in stock; it spends nothing then.
        if (GameData.Instance.data.trackback > 0) GameData.Instance.data.trackback--;
        GameData.Instance.Save();

        // Example: stageNumber 45 with StagePerSets 40 gives set 2 and level 6, which are sent as
        // "02" and "06".
        int setNumber = UnityEngine.Mathf.FloorToInt(stage.stageNumber / stage.StagePerSets) + 1;
        int levelNumber = stage.stageNumber % 40 + 1;
        GA.API.Design.NewEvent("Item:Used:Traceback:" + setNumber.ToString("D2") + ":" + levelNumber.ToString("D2"), 1f);

        helper.UpdateItemText();
        if (!helper.sound.mute) {
            helper.sound.PlayOneShot(helper.TracebackSound);
        }

        chk = new System.Collections.Generic.List<UISprite>();
        chksize = new System.Collections.Generic.List<float>();
        piece = new System.Collections.Generic.List<GamePieceController>();

        System.Collections.Generic.List<UnityEngine.Transform> previousCheckers = new System.Collections.Generic.List<UnityEngine.Transform>();
        for (int step = 0; step < stage.colorsolution.Count; step++) {
            // Solution entries hold 1-based piece numbers as strings, so subtracting 1 gives the
            // index into CachedGamePiece.
            int pieceIndex = System.Convert.ToInt32(stage.solution[step]) - 1;
            GamePieceController stepPiece = stage.CachedGamePiece[pieceIndex];

            if (stage.colorsolution[step] != color || !stepPiece.currentcolor.Contains(color)) {
                continue;
            }

            // Steps are marked instead of removed so the loop's indexes stay valid; the marked
            // entries are removed after the loop.
            stage.solution[step] = "deleted";
            stage.colorsolution[step] = "deleted";
            stepPiece.currentcolor.Remove(color);

            // Under animation the order change waits until StartAnimate reaches this piece.
            if (Animate) {
                piece.Add(stepPiece);
            } else {
                stepPiece.order--;
                stepPiece.isFinished = false;
            }
            stepPiece.current--;

            if (previousCheckers == null) {
                continue;
            }

            // A connector belongs to the previous matching piece and points at this one by piece
            // number, so the first matching piece never finds one.
            string pieceName = (pieceIndex + 1).ToString();
            for (int k = 0; k < previousCheckers.Count; k++) {
                CheckerStatus status = previousCheckers[k].GetComponent<CheckerStatus>();
                if (status.color != color || status.to == null || status.to.name != pieceName) {
                    continue;
                }

                // Renamed so that Despawn finds the "Checker" pool and moves the object under the
                // cache checker panel.
                previousCheckers[k].name = "Checker";
                UISprite sprite = previousCheckers[k].GetComponent<UISprite>();
                if (Animate) {
                    chk.Add(sprite);
                    chksize.Add(sprite.width);
                } else {
                    sprite.width = 0;
                    sprite.GetComponent<CheckerStatus>().Reset();
                    SelvilinPoolManager.Despawn(sprite.gameObject);
                }
                // previousCheckers is the earlier piece's own checker list, so this also drops the
                // link from that piece.
                previousCheckers.RemoveAt(k);
                break;
            }
            // The next matching step looks for its connector among this piece's outgoing ones.
            previousCheckers = stepPiece.checker;
        }

        stage.solution.RemoveAll(x => x == "deleted");
        stage.colorsolution.RemoveAll(x => x == "deleted");
        stage.currentcolor = color;

        if (Animate) {
            helper.gameState = GameState.POWERUP;
            MenuCollider.enabled = false;
            StartCoroutine("StartAnimate");
        } else {
            stage.ColorCheck();
        }
    }

    private System.Collections.IEnumerator StartAnimate() {
        float xFactor = 0.1f;
        // When every later piece found its connector, piece has one more entry than chk, so index
        // chk.Count is the last matched piece. That piece is reset first. Then each connector
        // shrinks and the piece it starts from is reset, walking back to the first piece.
        piece[chk.Count].order--;
        piece[chk.Count].isFinished = false;

        for (int i = chk.Count - 1; i >= 0; i--) {
            float t = 0f;
            while (t < 1f) {
                float newWidth = UnityEngine.Mathf.Lerp(chksize[i], 0f, t);
                chk[i].width = UnityEngine.Mathf.CeilToInt(newWidth);
                yield return null;
                // The first shrink lasts speed + 0.1 seconds, the next speed + 0.075, then speed +
                // 0.05 and speed + 0.025, and from the fifth on just speed.
                t += UnityEngine.Time.deltaTime / (speed + xFactor);
            }
            xFactor = UnityEngine.Mathf.Max(0f, xFactor - 0.025f);

            chk[i].width = 0;
            chk[i].GetComponent<CheckerStatus>().Reset();
            SelvilinPoolManager.Despawn(chk[i].gameObject);

            piece[i].order--;
            piece[i].isFinished = false;
            GameStageController.Instance.currentStageMoves--;
            GameObjectHelper.Instance.UpdateMovesText();
        }

        GameObjectHelper.Instance.gameState = GameState.IN_GAME;
        // Turns the menu collider back on only if this component is enabled.
        MenuCollider.enabled = enabled;
        GameObjectHelper.Instance.CurrentChecker = null;
        GameObjectHelper.Instance.CurrentPiece = null;
        GameStageController.Instance.ColorCheck();
    }

    protected override void OnDragDropMove(UnityEngine.Vector3 delta) {
        // Places the item at the last touch point, converted to world space through the helper's
        // camera, and ignores delta.
        mTrans.position = GameObjectHelper.Instance.cam.ScreenToWorldPoint(UICamera.lastTouchPosition);
    }
}
