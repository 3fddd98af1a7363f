/*
 * Starts a zen game from the zen menu using the same two-step flow as the arcade button: OnClick
 * checks the state, resets the balance labels, plays the transition tweens and registers
 * delayexpand on the end of Black1Rot. Difficulty comes from GameObjectHelper.zenDiff throughout.
 * A value of 2 selects the prepareZenHard data and counts only stages 3 and 7, while any other
 * value uses the arcade preparation and counts the remaining stages. Compared with the arcade
 * button, it also hides the zen panel and reports a zen analytic, but leaves the soundtrack, ad
 * timer, frenzy display and store/social fade alone.
 */
using UnityEngine;

public class GoToStageZen : MonoBehaviour
{
    /// <summary>
    /// Outline tweens restarted from their beginning on each accepted tap.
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
        // Accepted only from zen home, option or confirm-option; setting gameState to NONE below
        // makes further taps no-ops until another state is set.
        if (GameObjectHelper.Instance.gameState == GameState.ZENHOME ||
            GameObjectHelper.Instance.gameState == GameState.OPTION ||
            GameObjectHelper.Instance.gameState == GameState.CONFIRM_OPTION)
        {
            GameObjectHelper.Instance.isMainMenu = false;

            outlineScale.enabled = outlineAlpha.enabled = true;
            outlineAlpha.ResetToBeginning();
            outlineScale.ResetToBeginning();
            outlineAlpha.PlayForward();
            outlineScale.PlayForward();

            // The running balance coroutines are stopped first so they cannot keep changing the
            // labels that are reset next; "#,##0" shows 1500 as "1,500".
            GameObjectHelper.Instance.arcadescoreanimation.StopCoroutine("coinsound");
            GameObjectHelper.Instance.arcadescoreanimation.StopCoroutine("TweenBalance");
            GameObjectHelper.Instance.arcadescoreanimation.Balance.text = "[00ffff]" + GameData.Instance.data.Balance.ToString("#,##0");
            GameObjectHelper.Instance.arcadescoreanimation.GainedBalance.text = "[00ffff]0 [999999])";

            if (!GameObjectHelper.Instance.sound.mute)
            {
                GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
            }
            GameObjectHelper.Instance.ShowBackButton(false);
            ArcadeGenerator.Instance.prepareGameStage();
            // The stored zen difficulty is passed straight to adjustDiff here and again in
            // delayexpand after prepareGameStage.
            ArcadeGenerator.Instance.adjustDiff(GameObjectHelper.Instance.zenDiff);
            GameObjectHelper.Instance.gameState = GameState.NONE;
            // The collider stays off until delayexpand re-enables it once the transition has
            // played.
            collider.enabled = false;
            GameObjectHelper.Instance.BlackPanel.widgetsAreStatic = false;

            GameObjectHelper.Instance.White1Rot.enabled = GameObjectHelper.Instance.White2Pos.enabled = GameObjectHelper.Instance.White2Rot.enabled = GameObjectHelper.Instance.White1Pos.enabled = true;
            // White, grey and black groups start at 0.2 s, 0.35 s and 0.5 s with 0.5 s durations,
            // so the sequence ends at about 1 s.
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

            // One-shot delegate: delayexpand fires once when Black1Rot finishes and is then
            // dropped from onFinished.
            EventDelegate ev = new EventDelegate(this, "delayexpand");
            ev.oneShot = true;
            GameObjectHelper.Instance.Black1Rot.onFinished.Add(ev);
        }
    }

    /// <summary>
    /// Clears the zen menu and the game HUD, then loads the stage data matching zenDiff and either
    /// calls rdy or takes the first-time path.
    /// </summary>
    void delayexpand()
    {
        GameObjectHelper.Instance.ZenPanel.SetActive(false);
        GameObjectHelper.Instance.LeaderboardContainer.transform.localPosition = new Vector3(12000, 0, 0);
        GetComponent<TweenAlpha>().ResetToBeginning();
        collider.enabled = true;
        GameObjectHelper.Instance.stageLbl.text = string.Empty;
        GameObjectHelper.Instance.scoreArcade.text = "0";
        // These far-off coordinates match the arcade button's, so both modes leave the HUD in the
        // same starting layout.
        GameObjectHelper.Instance.MovesPos.transform.localPosition = new Vector3(10000, 10000, 0);
        GameObjectHelper.Instance.MovesScale.ResetToBeginning();
        GameObjectHelper.Instance.TimePos.transform.localPosition = new Vector3(-300, 0, 0);
        GameObjectHelper.Instance.TimeScale.ResetToBeginning();
        GameObjectHelper.Instance.ArcadeScoreboard.transform.localPosition = new Vector3(0, -20000, 0);
        GameObjectHelper.Instance.ClearBoard(1);
        GameObjectHelper.Instance.ScorePanel.Reset();
        GameObjectHelper.Instance.SaleIcon.ResetToBeginning();

        GameObjectHelper.Instance.TutorialPanel.SetActive(false);
        GameObjectHelper.Instance.StopCoroutine("tutorialloop");
        GameObjectHelper.Instance.StopCoroutine("tutorialloop2");
        GameObjectHelper.Instance.TutorialPanelText.GetComponent<UIWidget>().alpha = 0f;

        ArcadeGenerator.Instance.prepareGameStage();
        // The analytic is reported between preparing the stage and applying the difficulty, once
        // for each completed transition.
        GameObjectHelper.Instance.reportZenAnalytic();
        ArcadeGenerator.Instance.adjustDiff(GameObjectHelper.Instance.zenDiff);

        // Only one data set is prepared per call. Difficulty 2 checks isZenHardPrepared, any other
        // value checks isArcadePrepared, and each preparation runs only while its flag is false.
        if (GameObjectHelper.Instance.zenDiff == 2 && ArcadeGenerator.isZenHardPrepared == false)
        {
            ArcadeGenerator.Instance.prepareZenHard();
        }
        else
            if (GameObjectHelper.Instance.zenDiff != 2 && ArcadeGenerator.isArcadePrepared == false)
            {
                ArcadeGenerator.Instance.prepareArcade();
            }

        int stageTotal = 0;
        // The stage indices counted depend on difficulty. With zenDiff 2, only stages 3 and 7
        // count, e.g. 14 + 13 = 27. Otherwise every other index counts.
        for (int i = 0; i < ArcadeGenerator.Instance.stage.Length; i++)
        {
            if (GameObjectHelper.Instance.zenDiff != 2)
            {
                if (i != 3 && i != 7)
                    stageTotal += ArcadeGenerator.Instance.stage[i].stageDefinition.Count;
            }
            else
            {
                if (i == 3 || i == 7)
                    stageTotal += ArcadeGenerator.Instance.stage[i].stageDefinition.Count;
            }
        }

        // With the 27 from that example, the total exceeds 26, so rdy is called and the method
        // returns before the first-time branch.
        if (stageTotal > 26)
        {
            ArcadeGenerator.Instance.rdy();
            return;
        }

        // If isFirstTime is false it is only switched on, without calling stageGenerator on this
        // pass.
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
