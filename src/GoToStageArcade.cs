/*
 * Handles the tap that leaves the arcade menu and starts an arcade game, all through shared
 * singletons (GameObjectHelper, ArcadeGenerator, AdsController, GameData). OnClick accepts the tap
 * only from four menu states, resets the balance labels, sets gameState to NONE and starts
 * staggered white, grey and black tween groups. It hooks delayexpand onto the end of the Black1Rot
 * tween. delayexpand then resets the board and HUD, prepares the arcade data, and either calls rdy
 * or goes down the first-time and new-game path, depending on how many stage definitions exist.
 */
using UnityEngine;

public class GoToStageArcade : MonoBehaviour
{
    /// <summary>
    /// Outline tweens, rewound and replayed from the beginning on every accepted click, so a second
    /// run starts clean instead of continuing a finished tween.
    /// </summary>
    public TweenScale outlineScale;
    public TweenAlpha outlineAlpha;

    void Start()
    {
    }

    void Update()
    {
    }

    public void OnClick()
    {
        // Only the arcade home, option, confirm-option and arcade leaderboard states proceed.
        // Because gameState is set to NONE further down, any later tap does nothing until some
        // other code sets a new state.
        if (GameObjectHelper.Instance.gameState == GameState.ARCADEHOME ||
            GameObjectHelper.Instance.gameState == GameState.OPTION ||
            GameObjectHelper.Instance.gameState == GameState.CONFIRM_OPTION ||
            GameObjectHelper.Instance.gameState == GameState.ARCADELEADERBOARD)
        {
            GameObjectHelper.Instance.isMainMenu = false;

            // The coroutine is started by name on the GameObjectHelper instance rather than on
            // this component, with the arcade soundtrack field passed as its argument.
            GameObjectHelper.Instance.StartCoroutine("ChangeBG", GameObjectHelper.Instance.OSTArcadeGame);

            // The isAdmobStarted flag makes the 70 added to GlobalAdTimer apply once; after the
            // first game start the flag stays true and the timer is left alone.
            if (!AdsController.Instance.isAdmobStarted)
            {
                AdsController.Instance.GlobalAdTimer += 70;
                AdsController.Instance.isAdmobStarted = true;
            }

            if (ArcadeGenerator.Instance.isFrenzy)
            {
                GameObjectHelper.Instance.showFrenzy(false);
            }

            outlineScale.enabled = outlineAlpha.enabled = true;
            outlineAlpha.ResetToBeginning();
            outlineScale.ResetToBeginning();
            outlineAlpha.PlayForward();
            outlineScale.PlayForward();

            // Both score-animation coroutines are stopped by name before the labels are written,
            // so the values set here are the ones left showing. "#,##0" groups thousands, e.g. a
            // balance of 12345 becomes "12,345" after the NGUI colour tag.
            GameObjectHelper.Instance.arcadescoreanimation.StopCoroutine("coinsound");
            GameObjectHelper.Instance.arcadescoreanimation.StopCoroutine("TweenBalance");
            GameObjectHelper.Instance.arcadescoreanimation.Balance.text = "[00ffff]" + GameData.Instance.data.Balance.ToString("#,##0");
            GameObjectHelper.Instance.arcadescoreanimation.GainedBalance.text = "[00ffff]0 [999999])";

            if (!GameObjectHelper.Instance.sound.mute)
            {
                GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
            }
            GameObjectHelper.Instance.ShowBackButton(false);
            // prepareGameStage and adjustDiff(-1) run here and again in delayexpand; arcade always
            // passes -1, where the zen button passes its chosen difficulty.
            ArcadeGenerator.Instance.prepareGameStage();
            ArcadeGenerator.Instance.adjustDiff(-1);
            GameObjectHelper.Instance.gameState = GameState.NONE;
            // The button stays unclickable from here until delayexpand re-enables its collider.
            collider.enabled = false;
            GameObjectHelper.Instance.BlackPanel.widgetsAreStatic = false;

            GameObjectHelper.Instance.White1Rot.enabled = GameObjectHelper.Instance.White2Pos.enabled = GameObjectHelper.Instance.White2Rot.enabled = GameObjectHelper.Instance.White1Pos.enabled = true;
            // The staggered delays start the white group at 0.2 s, grey at 0.35 s and black at 0.5
            // s, each lasting 0.5 s, so the black tweens end about 1 s after the tap.
            GameObjectHelper.Instance.White1Rot.delay = GameObjectHelper.Instance.White1Pos.delay = GameObjectHelper.Instance.White2Rot.delay = GameObjectHelper.Instance.White2Pos.delay = .2f;
            GameObjectHelper.Instance.White1Rot.duration = GameObjectHelper.Instance.White1Pos.duration = GameObjectHelper.Instance.White2Rot.duration = GameObjectHelper.Instance.White2Pos.duration = .5f;
            GameObjectHelper.Instance.White1Rot.PlayForward();
            GameObjectHelper.Instance.White2Rot.PlayForward();
            GameObjectHelper.Instance.White1Pos.PlayForward();
            GameObjectHelper.Instance.White2Pos.PlayForward();

            GameObjectHelper.Instance.Grey1Rot.enabled = GameObjectHelper.Instance.Grey2Pos.enabled = GameObjectHelper.Instance.Grey2Rot.enabled = GameObjectHelper.Instance.Grey1Pos.enabled = true;
            GameObjectHelper.Instance.Grey1Rot.delay = GameObjectHelper.Instance.Grey1Pos.delay = GameObjectHelper.Instance.Grey2Rot.delay = GameObjectHelper.Instance.Grey2Pos.delay = .35f;
            GameObjectHelper.Instance.Grey1Rot.duration = GameObjectHelper.Instance.Grey1Pos.duration = GameObjectHelper.Instance.Grey2Rot.duration = GameObjectHelper.Instance.Grey2Pos.duration = .5f;
            GameObjectHelper.Instance.Grey1Rot.PlayForward();
            GameObjectHelper.Instance.Grey2Rot.PlayForward();
            GameObjectHelper.Instance.Grey1Pos.PlayForward();
            GameObjectHelper.Instance.Grey2Pos.PlayForward();

            GameObjectHelper.Instance.Black1Rot.enabled = GameObjectHelper.Instance.Black2Pos.enabled = GameObjectHelper.Instance.Black2Rot.enabled = GameObjectHelper.Instance.Black1Pos.enabled = true;
            GameObjectHelper.Instance.Black1Rot.delay = GameObjectHelper.Instance.Black1Pos.delay = GameObjectHelper.Instance.Black2Rot.delay = GameObjectHelper.Instance.Black2Pos.delay = .5f;
            GameObjectHelper.Instance.Black1Rot.duration = GameObjectHelper.Instance.Black1Pos.duration = GameObjectHelper.Instance.Black2Rot.duration = GameObjectHelper.Instance.Black2Pos.duration = .5f;
            GameObjectHelper.Instance.Black1Rot.PlayForward();
            GameObjectHelper.Instance.Black1Rot.ResetToBeginning();
            GameObjectHelper.Instance.Black1Rot.PlayForward();
            GameObjectHelper.Instance.Black2Rot.PlayForward();
            GameObjectHelper.Instance.Black1Pos.PlayForward();
            GameObjectHelper.Instance.Black2Pos.PlayForward();

            GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.StoreAndSocial, false);
            // delayexpand is tied to Black1Rot finishing. With oneShot set, NGUI removes the
            // delegate after its first call, so each accepted click triggers exactly one
            // delayexpand.
            EventDelegate ev = new EventDelegate(this, "delayexpand");
            ev.oneShot = true;
            GameObjectHelper.Instance.Black1Rot.onFinished.Add(ev);
        }
    }

    /// <summary>
    /// Runs once the black transition ends: it resets the game UI behind the panels, re-enables
    /// this button and decides how the next stage is produced.
    /// </summary>
    void delayexpand()
    {
        // Large offsets such as 12000, 10000 and -20000 park these panels at positions far from
        // the others; their tweens are rewound so they can play in again later.
        GameObjectHelper.Instance.LeaderboardContainer.transform.localPosition = new Vector3(12000, 0, 0);
        GetComponent<TweenAlpha>().ResetToBeginning();
        collider.enabled = true;
        GameObjectHelper.Instance.stageLbl.text = string.Empty;
        GameObjectHelper.Instance.scoreArcade.text = "0";
        GameObjectHelper.Instance.MovesPos.transform.localPosition = new Vector3(10000, 10000, 0);
        GameObjectHelper.Instance.MovesScale.ResetToBeginning();
        GameObjectHelper.Instance.TimePos.transform.localPosition = new Vector3(-300, 0, 0);
        GameObjectHelper.Instance.TimeScale.ResetToBeginning();
        GameObjectHelper.Instance.ArcadeScoreboard.transform.localPosition = new Vector3(0, -20000, 0);
        GameObjectHelper.Instance.ClearBoard(1);
        GameObjectHelper.Instance.ScorePanel.Reset();
        GameObjectHelper.Instance.SaleIcon.ResetToBeginning();

        // The tutorial panel is hidden, both of its loop coroutines are stopped by name, and its
        // text is made fully transparent.
        GameObjectHelper.Instance.TutorialPanel.SetActive(false);
        GameObjectHelper.Instance.StopCoroutine("tutorialloop");
        GameObjectHelper.Instance.StopCoroutine("tutorialloop2");
        GameObjectHelper.Instance.TutorialPanelText.GetComponent<UIWidget>().alpha = 0f;
        ArcadeGenerator.Instance.prepareGameStage();
        ArcadeGenerator.Instance.adjustDiff(-1);

        // prepareArcade runs only while the static isArcadePrepared flag is false.
        if (ArcadeGenerator.isArcadePrepared == false)
        {
            ArcadeGenerator.Instance.prepareArcade();
        }

        // Adds up stageDefinition counts over every stage except indices 3 and 7. For example, ten
        // stages with three definitions each give 8 × 3 = 24.
        int stageTotal = 0;
        for (int i = 0; i < ArcadeGenerator.Instance.stage.Length; i++)
        {
            if (i != 3 && i != 7)
                stageTotal += ArcadeGenerator.Instance.stage[i].stageDefinition.Count;
        }
        // Above 26 the method calls rdy and returns, skipping the first-time branch below; 24
        // would fall through to it.
        if (stageTotal > 26)
        {
            ArcadeGenerator.Instance.rdy();
            return;
        }
        // When isFirstTime is already true, stageGenerator is called. Otherwise the flag is only
        // set to true and no generation happens on this pass, so the next entry through here will
        // generate.
        if (ArcadeGenerator.Instance.isFirstTime)
        {
            ArcadeGenerator.isNewGame = true;
            ArcadeGenerator.Instance.stageGenerator();
        }
        else
        {
            ArcadeGenerator.Instance.isFirstTime = true;
            ArcadeGenerator.isNewGame = true;
        }

    }
}
