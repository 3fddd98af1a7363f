/*
 * Acts as the single scene-wide hub for a puzzle game's UI: it holds inspector references to the
 * NGUI tweens, panels, labels and audio sources, and tracks the current screen in gameState.
 * Update turns the Escape key into a per-screen back action, and the many Show methods play tweens
 * forward to open and in reverse to close a panel, saving gameState before a popup and restoring
 * it after. A stage change runs as a chain: NextStageAnimation closes the transition pieces,
 * delayexpand or expand reopens them, and the board is then cleared and reloaded or the stage list
 * is shown. After a reload, tweenCam or tweenCamArcade picks a scale for the board and
 * TweenPiecePanel applies it and starts the tutorial and timer. Many steps are reached by name
 * through Invoke, StartCoroutine and EventDelegate, so renaming any of those methods breaks the
 * chain without a compile error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnionAssets.FLE;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Singleton MonoBehaviour reached through the static Instance property; Awake claims the slot only
/// when it is empty and OnApplicationQuit clears it.
/// </summary>
public class GameObjectHelper : MonoBehaviour {
    /// <summary>
    /// Backing field for Instance, set once in Awake and set back to null in OnApplicationQuit.
    /// </summary>
    private static GameObjectHelper instance;
    /// <summary>
    /// Selects between the Arcade, Zen and Classic paths in showChallengeAlpha, ShowMenuButton,
    /// TweenPiecePanel and the Tutorial checker parenting.
    /// </summary>
    public GameMode gameMode;
    public bool isFirstRun;

    /// <summary>
    /// Each popup family saves gameState into its own field when it opens and writes it back when
    /// it closes, so a popup opened over another one (a sale pop over the store, say) returns to
    /// the store. ShowStore2 uses _prevState, ShowStore uses _prevStoreState, the no-ads and
    /// double-point pops share _prevPopState, the two sale pops share _prevSalePopState, and the
    /// notif and insufficient pops each have their own.
    /// </summary>
    private GameState _prevState,
        _prevStoreState,
        _prevPopState,
        _prevSalePopState,
        _prevNotifPopState,
        _prevInsufPopState;

    public int zenDiff;
    public GameState _prevLeaderboardState;
    public GameState _prevSocial;

    /// <summary>
    /// Current screen, read by Update to decide what Escape does; the NONE value matches no Escape
    /// branch, so setting it blocks the back key during a transition.
    /// </summary>
    public GameState gameState;
    /// <summary>
    /// Recomputed each Update: deltaRealTime comes from realtimeSinceStartup and so keeps counting
    /// when Time.timeScale is zero, while deltaTime is a copy of Time.deltaTime.
    /// </summary>
    public float deltaRealTime, deltaTime;
    /// <summary>
    /// Seeded in Start so the first deltaRealTime measures one frame and not the time since
    /// startup.
    /// </summary>
    private float lastTime;
    public Camera cam;
    public CreateStage createStage;
    public TweenOrthoSize tweenOrtho;
    /// <summary>
    /// One entry per set, indexed by the 1-based CurrentSet minus one in Start and inactive, and by
    /// the stage-derived set index in NextSet.
    /// </summary>
    public List<Transform> ScrollViewItem;

    /// <summary>
    /// Retargeted by TweenPiecePanel on every board fit: from is one in Classic or the panel's
    /// current scale otherwise, and to is the fit ratio.
    /// </summary>
    public TweenScale scalePiecePanel, scaleDummyLine, scaleChecker, scaleBackground;
    public GameObject PieceTemplate, OutlineTemplate, OutlineTemplate2, OutlineTemplate3;

    public Transform CheckerPanel,
        CacheCheckerPanel,
        SubCheckerPanel,
        SubCheckerPanel2,
        DummyLinePanel,
        SubDummyLinePanel,
        SubDummyLinePanel2,
        IndicatorPanel,
        PiecePanel,
        SubPiecePanel,
        SubPiecePanel2,
        Combo;

    /// <summary>
    /// Filled in Start by GetComponents on the sub panels, which replaces whatever the inspector
    /// held; component order on each panel decides the index.
    /// </summary>
    public TweenPosition[] SubPanelTween, SubPanelTween2;
    public TweenPosition[] SubCheckerPanelTween, SubCheckerPanelTween2;
    public TweenPosition[] SubDummyLinePanelTween, SubDummyLinePanelTween2;
    public TweenScale[] SubPanelTweenScale, SubPanelTweenScale2;
    public TweenScale[] SubCheckerPanelTweenScale, SubCheckerPanelTweenScale2;
    public TweenScale[] SubDummyLinePanelTweenScale, SubDummyLinePanelTweenScale2;

    public GameObject TutorialPanel;
    public TweenAlpha TutorialTouchAlpha;
    public TweenPosition TutorialTouchPos;
    public TweenAlpha TutorialPanelText;
    public UISprite TutorialCurrency;
    public UILabel TutorialLabel;

    public Transform CurrentPiece;
    public Transform CurrentChecker;
    public Transform CurrentLine;

    public Transform Background, BackgroundArcade;

    public AudioClip OST, OSTArcadeMenu, OSTArcadeGame, OstArcadeFrenzy;
    public AudioClip SetSound, NextPrevSet, StageSound, BackSound, Etc, TitleSound, FlashSound, PlaySound;

    public AudioClip StoreSound, CreditSound;
    public AudioClip LockedSound;
    public AudioClip ScoreBoardSound;

    public AudioClip StarSound1, StarSound2, StarSound3;
    public AudioClip CoinSound, PurchaseSound;
    public AudioClip StageComplete;

    // sound effect for items
    public AudioClip ItemSolutionSound, TracebackSound, ItemFailSound;

    public AudioClip coolSound, greatSound, perfectSound, challengeSound;
    public AudioClip timerSound, skipSound, timeExtenderSound;

    public GameObject[] rayhit;
    public GameObject CurrentPanel, CurrentStageListContainer, CurrentPanelLine, CurrentNav, CurrentNote, CurrentBack;
    public UISprite CurrentSymbol, CurrentSymbol2;
    public UILabel CurrentSymbolLabel, CurrentSymbolLabel2;
    public TweenAlpha CurrentWhiteAlpha;
    public TweenScale CurrentWhiteScale, CurrentWhiteScale2, CurrentSymbolScale, CurrentSymbolScale2;
    public TweenRotation CurrentSymbolRot;
    public UISlider CurrentProgress;
    /// <summary>
    /// One slider per set; expand and ClearedStageAnimation set entry c to the set's star points
    /// divided by 120.
    /// </summary>
    public UISlider[] ProgressList;
    public GoToStage CurrentStage;

    public TweenScale Cube, Black;
    public UIPanel BlackPanel;
    /// <summary>
    /// Three pairs of transition pieces; NextStageAnimation plays them forward with staggered
    /// delays and expand or delayexpand plays them back in reverse order.
    /// </summary>
    public TweenPosition Black1Pos, Black2Pos, White1Pos, White2Pos, Grey1Pos, Grey2Pos;
    public TweenRotation Black1Rot, Black2Rot, White1Rot, White2Rot, Grey1Rot, Grey2Rot;

    public AudioClip[] PieceSound;
    public UIScrollView scrollView;
    public TweenAlpha SmallFlash, Flash, Notification;
    public TweenAlpha MenuButton, Option, OptionBox, ConfirmBox, StageLblPanel;

    // SalePopup
    public TweenAlpha SalePopUpFade;

    // NotifPopup
    public TweenAlpha NotifPopUpFade;

    public TweenAlpha PopUpFade, Fade, TimeMoves, ItemPanel, GradientPanel, BackButton, StoreTop, StoreBottom,
        SimpleNotifAlpha, InsufficientPop;

    public TweenScale SimpleNotifScale;

    public UILabel SimpleNotifText;

    // scale of the popups
    private TweenScale SalePointDoublerScale1,
        SalePointDoublerScale2,
        SalePopScale1,
        SalePopScale2,
        NotifPopScale1,
        NotifPopScale2,
        InsufficientScale1,
        InsufficientScale2,
        NotifArcadeScale1,
        NotifArcadeScale2,
        NotifHighScoreScale1,
        NotifHighScoreScale2;

    public UILabel NewHighScoreText;

    /// <summary>
    /// Plays the intro score animation in Start and is reset in az and delayexpand.
    /// </summary>
    public ScoreBoardAnimation ScorePanel;

    public UI2DSprite ScoreActualPanel;
    public Transform ScoreInnerBoard;
    public TweenPosition ConfirmBox2, StorePosition, StorePosition2, StorePosition3;
    public UICenterOnChild ScrollViewCenterer;
    /// <summary>
    /// The clip GetSound returned last, compared against so the same clip is not picked twice in a
    /// row.
    /// </summary>
    private AudioClip lastSound;
    private TweenScale symbolscale;
    public bool isQuitting;
    public bool SpecialPass = false;
    public bool isRetrying;
    public bool isCompletingGame;
    public bool isPause;
    public AudioSource music;
    public AudioSource sound;
    public UISprite musicIcon, soundIcon;

    public GameObject setSelection;
    public GameObject ArcadePanel, ZenPanel;
    public GameObject HomeArcade;
    public GameObject sphere;
    public GameObject Container, StoreObject, StoreObject2, CreditPanel, AchievementPanel;

    /// <summary>
    /// a holds the delegate NextStageAnimation attaches to Black1Rot.onFinished, kept so
    /// delayexpand and expand can remove that same delegate.
    /// </summary>
    private EventDelegate a, b, c, d;

    public UILabel debug;

    /// <summary>
    /// Fit ratio last applied by TweenPiecePanel or TweenPiecePanel2.
    /// </summary>
    public float Mult;

    public UILabel stageLbl;
    public UIWrapContent uiwrapper;
    public GameObject OutlineObstacle;

    public UI2DSprite SmallFlashTop, SmallFlashBottom;
    public UILabel MovesText;
    public UILabel TimeText;
    public UISprite TimeSprite;
    public ErrorHandling error;
    public Material glowMaterial1, glowMaterial2, glowMaterial3, glowMaterial4;
    public TweenAlpha BulletAlpha;
    public UISprite[] Bullet;

    // store item
    public UIPanel storeScrollView;
    public UISprite storeProgressBar;
    public TweenAlpha DoublePointPop, NoAdsPop, SalePointDoubler, SalePop, NotifPop, NotifArcadePop;
    public TweenAlpha SaleIcon, SaleIcon2, NotifHighScore;
    public TweenScale SaleIconScale, SaleIconScale2;

    public UILabel[] colorText;
    public UILabel[] trackText;
    public UILabel[] skipText;
    public UILabel[] balText;
    public UILabel[] timeExtenderText;
    public GameObject PlusOne;
    public GameObject Perfect, Great, Cool, ThankYou;
    public TweenAlpha creditalpha;
    public UILabel SaleTime1;
    public UILabel SaleTime2;
    public UILabel SaleTime3;
    public HideCredit hideCredit;
    public HideAchievement hideAchievement;
    public BackToMainMenu backToMainMenu;
    public ItemColorSolution itemColorSolution;
    public Trackback trackback;
    public SkipArcade skipArcade;
    public TimeExtender timeExtender;
    public Transform itemSubContainer;
    public TweenPosition MovesPos, TimePos, ArcadeScoreboard, ArcadeScoreboard2;
    public TweenScale MovesScale, TimeScale;

    /// <summary>
    /// Records where the current sale offer came from; the store and sale popups rewrite it on open
    /// and close from the state they open over or return to.
    /// </summary>
    public AdLocation SaleSource;

    /// <summary>
    /// Shared with StartAnimate: Tutorial step 10 fills piece with three pieces and chk with their
    /// link sprites before starting that coroutine, which reads both.
    /// </summary>
    private List<GamePieceController> piece;

    private List<UISprite> chk;

    public UISprite NoAdsPriceHolder,
        DoublerPriceHolder,
        DoublerPriceHolder2,
        ExtenderMasterPriceHolder,
        ExtenderMasterPriceHolder2;

    public UILabel NoAdsPriceLabelA, NoAdsPriceLabelB;
    public UILabel ExtenderMasterPriceLabelA, ExtenderMasterPriceLabelB, ExtenderMasterPriceLabelC;
    public UILabel DoublerPriceLabelA, DoublerPriceLabelB, DoublerPriceLabelC;

    /// <summary>
    /// All disabled by NoAdsOwned once ads have been removed.
    /// </summary>
    public BoxCollider[] IAPCollider;

    public GameObject[] IAPDesc, IAPSprite;

    // idle home
    public GameObject[] miniOffer;
    public GameObject[] spark;
    public UISprite[] freepoint;
    public UILabel[] freelabel;

    // close dialog
    private AndroidDialog close;
    /// <summary>
    /// True from the moment a close dialog is shown until 0.3 s after it is answered; DialogPopUp
    /// and the Escape branch both refuse to open another while it is set.
    /// </summary>
    private bool isCloseActive = false;

    private int successCount = 0;

    public UIWidget logoContainer;

    public DeviceResolution deviceType;

    public ArcadeScoreAnimation arcadescoreanimation;

    public UILabel scoreArcade;

    // music seek time
    public float BGSeekTime = 0f;
    public TweenAlpha challengeAlpha, zenChallengeAlpha, frenzyBG;
    public TweenAlpha[] frenzyWaveAlpha;
    public TweenPosition[] frenzyWavePos;

    // Leaderboard
    public TweenPosition LeaderboardContainer;
    public GameObject emptyFBLeaderboard, emptyGoogleLeaderboard;
    public UILabel emptyFBLeaderboardNote;
    public Transform emptyFBLeaderboardSprite;
    public GameObject emptyFBLeaderboardItem, leaderboardGrid;
    public UILabel weekLabel, alltimeLabel;

    // perfect anim position
    public Transform PerfectGreatCoolContainer;
    public UISprite limitSolutionText, limitTimeText;

    // sets cleared # stars earned per set
    public int[] starsPerSet;
    public int[] stageClearedPerSet;
    public UISprite doublerInfo;
    public UILabel doublerText, doublerOnText;
    public ShowLeaderboard showLeaderboardScript;

    public TweenAlpha CarouselTutorial, HomeAlpha;

    public UILabel lastScore, bestScore;
    public BoxCollider leaderboardClicker;

    // Social
    public TweenAlpha StoreAndSocial, SocialContainer;
    public UISprite fbSprite, googleSprite;
    public UISprite fbSprite2, googleSprite2;
    public ShowSocial showSocial;
    public Font aparajfont, thonburiFont;
    public UILabel labelTimeExt;
    public ShowTutorial showTutorial;

    // arcade lock image
    public UISprite arcadeLock;

    public UILabel tipsContent;

    // current tips when lock
    public UISprite tipsCur;

    public TweenAlpha timeEffect;
    public TweenRotation timePointer, timePointerSwipe;
    public TweenScale timePointerBlast;
    public TweenAlpha timePointerBlastAlpha;
    public GameObject FrenzyFlare, ChallengeFlare;

    public TweenAlpha TouchNextHelper;

    public UIWidget containerSocial;
    public GameObject TimeAdded;
    public Vector3 TcontainerSocial, TNotifHighScore, TNotifPopUpFade, TSaleIcon;

    public TweenAlpha LeaderboardBtn2;

    // zenmode background
    public UI2DSprite ArcadeBG, ZenBG;

    // difficulty elements
    public UILabel zenDiffLabel;
    public TweenAlpha[] ZenCircle;
    public TweenAlpha ZenTitle, ZenTopLight, ZenDiffLabelAlpha, PlayZen;
    public TweenAlpha ArcadeTopLight, StoreZen, ZenPurchaseAlpha;
    public UISprite[] difficultyPin;
    public GameObject zenPurchased, zenNotPurchased;
    public bool isMainMenu;

    /// <summary>
    /// Allocates the per-set arrays and classifies the screen before the singleton check, so
    /// deviceType is ready before any Start runs; a second instance logs an error, keeps its own
    /// arrays and leaves gameState at its default.
    /// </summary>
    private void Awake() {
        starsPerSet = new int[10];
        stageClearedPerSet = new int[10];
        CheckDeviceResolution();
        if (instance != null) Debug.LogError("Multiple instances");
        else {
            instance = this;
            gameState = GameState.TITLE;
        }
    }

    /// <summary>
    /// Body text shared by the Android rate dialog and the rate-us popup.
    /// </summary>
    private string rateText = "If you enjoy using Linken, please take a moment to rate it. Thanks for your support!";
    private string rateUrl = "market://details?id=com.galmevia.linken";

    /// <summary>
    /// Disabling the two rotation tweens stops them updating, so the pointer freezes where it is
    /// rather than snapping back.
    /// </summary>
    public void stopTimeEffect() {
        Instance.timePointer.enabled = false;
        Instance.timePointerSwipe.enabled = false;
    }

    /// <summary>
    /// Generic form of the open/close pattern: forward plays toward the tween's to value, reverse
    /// toward from. Unlike most Show methods it does not reset first, so a reverse issued mid-play
    /// continues from the current point.
    /// </summary>
    public void TweenAlphaHelper(TweenAlpha alp, bool toggle = true) {
        if (toggle) {
            alp.enabled = true;
            alp.PlayForward();
        }
        else {
            alp.enabled = true;
            alp.PlayReverse();
        }
    }

    /// <summary>
    /// Plays without resetting, so closing while the carousel is still fading in reverses from the
    /// current alpha.
    /// </summary>
    public void showCarouselTutorial(bool toggle = true) {
        if (toggle) {
            CarouselTutorial.enabled = true;
            CarouselTutorial.PlayForward();
        }
        else {
            CarouselTutorial.enabled = true;
            CarouselTutorial.PlayReverse();
        }
    }

    /// <summary>
    /// The PlayForward, ResetToBeginning, PlayForward sequence used throughout this class first
    /// sets the direction, then lets the reset snap the tween to the start of that direction
    /// (factor 0 forward, 1 reverse), then replays it in full. Closing also fades LeaderboardBtn2:
    /// reverse then reset snaps it to full alpha, and the helper then reverses it out from there.
    /// </summary>
    public void showLeaderboard(bool toggle = true) {
        if (toggle) {
            LeaderboardContainer.enabled = true;
            LeaderboardContainer.PlayForward();
            LeaderboardContainer.ResetToBeginning();
            LeaderboardContainer.PlayForward();
        }
        else {
            LeaderboardContainer.enabled = true;
            LeaderboardContainer.PlayReverse();

            LeaderboardBtn2.enabled = true;
            LeaderboardBtn2.PlayReverse();
            LeaderboardBtn2.ResetToBeginning();
            TweenAlphaHelper(LeaderboardBtn2, false);
        }
    }

    /// <summary>
    /// Any mode other than Arcade, Classic included, uses the Zen overlay.
    /// </summary>
    public void showChallengeAlpha(bool toggle = true) {
        if (toggle) {
            if (gameMode == GameMode.Arcade) {
                challengeAlpha.enabled = true;
                challengeAlpha.PlayForward();
            }
            else {
                zenChallengeAlpha.enabled = true;
                zenChallengeAlpha.PlayForward();
            }
        }
        else {
            if (gameMode == GameMode.Arcade) {
                challengeAlpha.enabled = true;
                challengeAlpha.PlayReverse();
            }
            else {
                zenChallengeAlpha.enabled = true;
                zenChallengeAlpha.PlayReverse();
            }
        }
    }

    /// <summary>
    /// Showing restarts the background and every wave fade from the start and re-enables the wave
    /// position tweens. Hiding fades them out the same way but leaves the waves moving for 0.5 s,
    /// after which disablefrenzywave stops them.
    /// </summary>
    public void showFrenzy(bool toggle = true) {
        if (toggle) {
            frenzyBG.enabled = true;
            frenzyBG.PlayForward();
            frenzyBG.ResetToBeginning();
            frenzyBG.PlayForward();
            for (int i = 0; i < frenzyWaveAlpha.Length; i++) {
                frenzyWaveAlpha[i].enabled = true;
                frenzyWaveAlpha[i].PlayForward();
                frenzyWaveAlpha[i].ResetToBeginning();
                frenzyWaveAlpha[i].PlayForward();
            }

            for (int i = 0; i < frenzyWavePos.Length; i++) {
                frenzyWavePos[i].enabled = true;
            }
        }
        else {
            frenzyBG.enabled = true;
            frenzyBG.PlayReverse();
            frenzyBG.ResetToBeginning();
            frenzyBG.PlayReverse();
            for (int i = 0; i < frenzyWaveAlpha.Length; i++) {
                frenzyWaveAlpha[i].enabled = true;
                frenzyWaveAlpha[i].PlayReverse();
                frenzyWaveAlpha[i].ResetToBeginning();
                frenzyWaveAlpha[i].PlayReverse();
            }

            Invoke("disablefrenzywave", 0.5f);
        }
    }

    /// <summary>
    /// Reached only through Invoke by name from showFrenzy.
    /// </summary>
    void disablefrenzywave() {
        for (int i = 0; i < frenzyWavePos.Length; i++) {
            frenzyWavePos[i].enabled = false;
        }
    }

    /// <summary>
    /// Buckets the screen by height over width. A 768 by 1024 portrait screen gives 1.333 and lands
    /// in iPad; 640 by 960 gives 1.5, iPhone4; 640 by 1136 gives 1.775, iPhone5. The bounds are
    /// exclusive, so exactly 1.4 falls in iPhone4 and exactly 1.6 in iPhone5; a zero width gives
    /// infinity or NaN and falls through to iPhone5.
    /// </summary>
    public void CheckDeviceResolution() {
        float r = (float) Screen.height / Screen.width;
        if (r < 1.4f) {
            deviceType = DeviceResolution.iPad;
        }
        else if (r < 1.6f) {
            deviceType = DeviceResolution.iPhone4;
        }
        else {
            deviceType = DeviceResolution.iPhone5;
        }
    }

    // returns true if given chance succeed
    public bool randomByPercentage(float chance) {
        UnityEngine.Random.seed = Random.Range(0, 10000);
        if (Random.Range(0, 100) < chance) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Either video-ready flag on AdsController lights up the free-point offers: sparks on and
    /// sprites and labels at full white. With neither ready, the sparks are hidden and the offers
    /// dimmed to 0.6 grey.
    /// </summary>
    public void SetVideoAvailability() {
        if (AdsController.Instance.ADCIsVideoIncentiveReady || AdsController.Instance.VungleIsVideoReady) {
            for (int i = 0; i < spark.Length; i++) {
                spark[i].SetActive(true);
            }

            for (int i = 0; i < freepoint.Length; i++) {
                freepoint[i].color = new Color(1, 1, 1);
            }

            for (int i = 0; i < freelabel.Length; i++) {
                freelabel[i].color = new Color(1, 1, 1);
            }
        }
        else {
            for (int i = 0; i < spark.Length; i++) {
                spark[i].SetActive(false);
            }

            for (int i = 0; i < freepoint.Length; i++) {
                freepoint[i].color = new Color(.6f, .6f, .6f);
            }

            for (int i = 0; i < freelabel.Length; i++) {
                freelabel[i].color = new Color(.6f, .6f, .6f);
            }
        }
    }

    /// <summary>
    /// Hides every mini offer and then shows one picked uniformly by index. Index 2 falls back to
    /// index 0 when showAdvertisement is 0, and index 3 falls back to 0 when pointDoubler is 1.
    /// With four offers and pointDoubler set, a roll of 3 shows offer 0, so offer 0 comes up twice
    /// as often.
    /// </summary>
    public void RandomizeOffer() {
        int rand = UnityEngine.Random.Range(0, miniOffer.Length);
        for (int i = 0; i < miniOffer.Length; i++) {
            miniOffer[i].SetActive(false);
        }

        if (rand == 2 && GameData.Instance.data.showAdvertisement == 0) miniOffer[0].SetActive(true);
        else if (rand == 3 && GameData.Instance.data.pointDoubler == 1) miniOffer[0].SetActive(true);
        else miniOffer[rand].SetActive(true);
    }

    /// <summary>
    /// The counter is only read and reset here, never raised, and the new date is written to the
    /// data without a Save call.
    /// </summary>
    public bool AdPolicy() {
        // The counter resets whenever the stored date differs from today's. Ads stay
        // allowed while AdsLimit is 20 or less, so the limit is first hit at 21.
        if (GameData.Instance.data.lastAdDate.Date != DateTime.Now.Date) {
            GameData.Instance.data.AdsLimit = 0;
            GameData.Instance.data.lastAdDate = DateTime.Now;
        }

        if (GameData.Instance.data.AdsLimit > 20) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Cross-fades the music source over about one second each way. A call with the clip already
    /// playing yields once and leaves volume and playback alone.
    /// </summary>
    public IEnumerator ChangeBG(AudioClip newAudio) {
        if (music.clip != newAudio) {
            // fade away music from backseat
            float t = 0;
            while (t < 1) {
                float newA = Mathf.Lerp(0f, 1f, t);
                // Volume follows 1 - t but is never raised: at volume 0.5, t of 0.3 keeps 0.5 and
                // t of 0.6 lowers it to 0.4.
                music.volume = music.volume < (1 - newA) ? music.volume : (1 - newA);
                yield return null;
                t += Time.deltaTime / 1f;
            }

            // change backseat and seek to pause time if come from game
            if (music.clip == OSTArcadeGame) BGSeekTime = music.time;
            music.clip = newAudio;
            if (music.clip == OSTArcadeGame) music.time = BGSeekTime;
            // A muted source gets the new clip but is not started, though the fade-in below still
            // sets its volume.
            if (!Instance.music.mute) music.Play();

            // fade in the new music
            t = 0;
            while (t < 1) {
                float newA = Mathf.Lerp(0f, 1f, t);
                music.volume = newA;
                yield return null;
                t += Time.deltaTime / 1f;
            }
        }

        else {
            yield return null;
        }
    }

    /// <summary>
    /// Counts down to the newbie sale limit once a second, writing the same text to three labels.
    /// Hours fold the days in, so 1 day 3 h 5 min 9 s shows "27:05:09". If the limit is already
    /// past, no text is written and the expiry block runs at once.
    /// </summary>
    public IEnumerator NewbieSale() {
        TimeSpan ts = new TimeSpan();
        while (DateTime.Now < GameData.Instance.newbieSaleLimit) {
            ts = GameData.Instance.newbieSaleLimit - DateTime.Now;
            SaleTime1.text = SaleTime2.text = SaleTime3.text = (ts.Hours + 24 * ts.Days).ToString("D2") + ":" + ts.Minutes.ToString("D2") + ":" +
                                                               ts.Seconds.ToString("D2");
            yield return new WaitForSeconds(1);
        }

        // Expiry is applied once: the flag moves from 1 to 2 in memory and in PlayerPrefs, and
        // both sale icons are hidden by zeroing their panel alpha.
        if (DateTime.Now >= GameData.Instance.newbieSaleLimit && GameData.Instance.isNewbieSale == 1) {
            GameData.Instance.isNewbieSale = 2;
            PlayerPrefs.SetInt("isNewbieSale", 2);
            SaleIcon.GetComponent<UIPanel>().alpha = 0;
            SaleIcon2.GetComponent<UIPanel>().alpha = 0;
        }
    }

    /// <summary>
    /// Same countdown as NewbieSale, driven by the arcade sale limit and flag and writing to the
    /// same three labels.
    /// </summary>
    public IEnumerator ArcadeSale() {
        TimeSpan ts = new TimeSpan();
        while (DateTime.Now < GameData.Instance.arcadeSaleLimit) {
            ts = GameData.Instance.arcadeSaleLimit - DateTime.Now;
            SaleTime1.text = SaleTime2.text = SaleTime3.text = (ts.Hours + 24 * ts.Days).ToString("D2") + ":" + ts.Minutes.ToString("D2") + ":" +
                                                               ts.Seconds.ToString("D2");
            yield return new WaitForSeconds(1);
        }

        if (DateTime.Now >= GameData.Instance.arcadeSaleLimit && GameData.Instance.isArcadeSale == 1) {
            GameData.Instance.isArcadeSale = 2;
            PlayerPrefs.SetInt("isArcadeSale", 2);
            SaleIcon.GetComponent<UIPanel>().alpha = 0;
            SaleIcon2.GetComponent<UIPanel>().alpha = 0;
        }
    }

    /// <summary>
    /// Handler added in Start for the instant first centering: it hides the current set's item,
    /// unsubscribes itself so later centerings leave items alone, and brings the spring back down
    /// from 9999 to 5.
    /// </summary>
    private void inactive() {
        ScrollViewItem[GameData.Instance.data.CurrentSet - 1].gameObject.SetActive(false);
        ScrollViewCenterer.onFinished -= inactive;
        ScrollViewCenterer.springStrength = 5f;
    }

    /// <summary>
    /// Wires the scene: prewarms pools, caches the sub-panel tween arrays, collapses every popup,
    /// defers cleanup to preload, snaps the set carousel to the current set, resizes the store clip
    /// region to the screen and plays the intro score animation, which az tears down three seconds
    /// later.
    /// </summary>
    private void Start() {
        // preload
        SelvilinPoolManager.Add(PieceTemplate, 25);
        SelvilinPoolManager.Add(OutlineTemplate, 25);
        SelvilinPoolManager.Add(OutlineTemplate2, 10);
        SelvilinPoolManager.Add(OutlineTemplate3, 2);
        // Needs at least two TweenPosition components on SubPiecePanel, since indices 0 and 1 are
        // wired below.
        SubPanelTween = SubPiecePanel.GetComponents<TweenPosition>();
        SubPanelTween2 = SubPiecePanel2.GetComponents<TweenPosition>();
        // NGUI resolves these delegates by method name through reflection. The tween at index 0
        // calls ClearBoard0, which clears the SubPiecePanel2 family, and the one at index 1 calls
        // ClearBoard1, which clears the SubPiecePanel family.
        EventDelegate clearDelegate = new EventDelegate(this, "ClearBoard0");
        SubPanelTween[0].onFinished.Add(clearDelegate);
        clearDelegate = new EventDelegate(this, "ClearBoard1");
        SubPanelTween[1].onFinished.Add(clearDelegate);
        SubDummyLinePanelTween = SubDummyLinePanel.GetComponents<TweenPosition>();
        SubDummyLinePanelTween2 = SubDummyLinePanel2.GetComponents<TweenPosition>();
        SubCheckerPanelTween = SubCheckerPanel.GetComponents<TweenPosition>();
        SubCheckerPanelTween2 = SubCheckerPanel2.GetComponents<TweenPosition>();
        SubPanelTweenScale = SubPiecePanel.GetComponents<TweenScale>();
        SubPanelTweenScale2 = SubPiecePanel2.GetComponents<TweenScale>();
        SubDummyLinePanelTweenScale = SubDummyLinePanel.GetComponents<TweenScale>();
        SubDummyLinePanelTweenScale2 = SubDummyLinePanel2.GetComponents<TweenScale>();
        SubCheckerPanelTweenScale = SubCheckerPanel.GetComponents<TweenScale>();
        SubCheckerPanelTweenScale2 = SubCheckerPanel2.GetComponents<TweenScale>();

        // For each popup the first scale component is kept for opening and the second for closing,
        // and the alpha tween is reversed so every popup begins at its tween's from value.
        TweenScale[] NotifScale3 = SalePop.GetComponents<TweenScale>();
        SalePopScale1 = NotifScale3[0];
        SalePopScale2 = NotifScale3[1];
        SalePop.enabled = true;
        SalePop.PlayReverse();

        NotifScale3 = SalePointDoubler.GetComponents<TweenScale>();
        SalePointDoublerScale1 = NotifScale3[0];
        SalePointDoublerScale2 = NotifScale3[1];
        SalePointDoubler.enabled = true;
        SalePointDoubler.PlayReverse();

        NotifScale3 = NotifHighScore.GetComponents<TweenScale>();
        NotifHighScoreScale1 = NotifScale3[0];
        NotifHighScoreScale2 = NotifScale3[1];
        NotifHighScore.enabled = true;
        NotifHighScore.PlayReverse();

        NotifScale3 = NotifPop.GetComponents<TweenScale>();
        NotifPopScale1 = NotifScale3[0];
        NotifPopScale2 = NotifScale3[1];
        NotifPop.enabled = true;
        NotifPop.PlayReverse();

        NotifScale3 = NotifArcadePop.GetComponents<TweenScale>();
        NotifArcadeScale1 = NotifScale3[0];
        NotifArcadeScale2 = NotifScale3[1];
        NotifArcadePop.enabled = true;
        NotifArcadePop.PlayReverse();

        NotifScale3 = InsufficientPop.GetComponents<TweenScale>();
        InsufficientScale1 = NotifScale3[0];
        InsufficientScale2 = NotifScale3[1];
        InsufficientPop.enabled = true;
        InsufficientPop.PlayReverse();

        // Started by name; it waits out the first frames before hiding panels and resetting
        // tweens.
        StartCoroutine("preload");

        // A spring strength of 9999 makes CenterOn land almost at once; inactive restores 5 when
        // the centering finishes.
        ScrollViewCenterer.springStrength = 9999f;
        ScrollViewCenterer.onFinished += inactive;
        // CurrentSet is 1-based, so set 1 maps to ScrollViewItem[0]; the same item is handed to
        // the wrap content as its exception.
        ScrollViewCenterer.CenterOn(ScrollViewItem[GameData.Instance.data.CurrentSet - 1]);
        uiwrapper.exception = ScrollViewItem[GameData.Instance.data.CurrentSet - 1].gameObject;
        sphere.SetActive(false);

        lastTime = Time.realtimeSinceStartup;

        // The store clip region is tuned around an aspect of 1.778. At a ratio of 1.5, diff is
        // 0.278, offset is 0.278 / 0.12 * 75 = 173.75 and offset2 is -347.5, so the clip centre
        // rises by 173.75 and its height shrinks by 347.5. Screens taller than 1.778 get negative
        // values and a taller clip.
        float ratio = (float) Screen.height / Screen.width;
        float diff = 1.778f - ratio;

        float offset = diff / 0.12f * 75f;
        float offset2 = -2 * offset;
        storeScrollView.baseClipRegion = new Vector4(storeScrollView.baseClipRegion.x, storeScrollView.baseClipRegion.y + offset,
            storeScrollView.baseClipRegion.z,
            storeScrollView.baseClipRegion.w + offset2);

        // The progress bar height follows the new clip height, truncated to an int.
        storeProgressBar.height = (int) storeScrollView.baseClipRegion.w;
        ScorePanel.Animate(7, true);
        Invoke("az", 3f);
    }

    /// <summary>
    /// Reached through Invoke by name three seconds after Start; it ends the intro score animation,
    /// refreshes the video offers and reveals the real score panel and logo.
    /// </summary>
    void az() {
        ScorePanel.Reset();
        ScorePanel.gameObject.SetActive(false);
        Instance.SetVideoAvailability();

        ScoreActualPanel.alpha = 1;

        logoContainer.enabled = true;
    }

    /// <summary>
    /// Started by name from Start. It yields two frames before resetting tweens and deactivating
    /// panels, one more before the rest, and ends by unloading unused assets.
    /// </summary>
    IEnumerator preload() {
        yield return null;
        yield return null;
        SaleIcon.ResetToBeginning();
        SaleIcon2.ResetToBeginning();
        CreditPanel.SetActive(false);
        AchievementPanel.SetActive(false);

        Black1Pos.ResetToBeginning();
        Black2Pos.ResetToBeginning();
        White1Pos.ResetToBeginning();
        White2Pos.ResetToBeginning();
        Grey1Pos.ResetToBeginning();
        Grey2Pos.ResetToBeginning();
        yield return null;

        ShowGradient(false);

        ScorePanel.Glow.enabled = true;
        ScorePanel.Glow.PlayReverse();

        StoreObject.SetActive(false);
        StoreObject2.SetActive(false);
        setSelection.SetActive(false);
        ArcadePanel.SetActive(false);
        MenuButton.ResetToBeginning();

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Only the pause event is handled. In game, the three board panels are snapped off-screen to
    /// the same spot without a tween, the option screen opens and the frenzy waves stop. Outside a
    /// game, the native preloader is hidden and the login-request flag is cleared when no login has
    /// completed.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            if (gameState == GameState.IN_GAME) {
                ShowMenuButton(false);
                PiecePanel.localPosition = new Vector3(-750, +1050, 0);
                CheckerPanel.localPosition = new Vector3(-750, +1050, 0);
                DummyLinePanel.localPosition = new Vector3(-750, +1050, 0);

                ShowOption();
                ShowOptionBox();

                for (int i = 0; i < frenzyWavePos.Length; i++) {
                    frenzyWavePos[i].enabled = false;
                }
            }
            else {
                AndroidNativeUtility.HidePreloader();
                if (!SPFacebook.instance.IsLoggedIn) {
                    SPFacebook.instance.IsLoginRequestSent = false;
                }
            }
        }
    }

    /// <summary>
    /// Tracks both time deltas every frame and turns Escape into the back action for the current
    /// gameState.
    /// </summary>
    private void Update() {
        deltaRealTime = Time.realtimeSinceStartup - lastTime;
        deltaTime = Time.deltaTime;
        lastTime = Time.realtimeSinceStartup;
        if (Input.GetKeyUp(KeyCode.Escape)) {
            // When the ad SDK's back handler consumes the press, no game action runs.
            if (ChartboostSDK.CBExternal.onBackPressed()) {
                return;
            }

            // At the title or main menu, Escape asks whether to close the app, but only while no
            // close dialog is already up.
            if (gameState == GameState.TITLE || gameState == GameState.MAINMENU) {
                if (!isCloseActive) Instance.DialogPopUp();
            }
            else if (gameState == GameState.SET_SELECTION || gameState == GameState.ARCADEHOME ||
                     gameState == GameState.ARCADELEADERBOARD || gameState == GameState.ZENHOME) {
                backToMainMenu.OnClick();
            }
            else if (gameState == GameState.STAGE_SELECTION) {
                CurrentBack.GetComponent<StageListAnimationReverse>().OnClick();
            }
            else if (gameState == GameState.IN_GAME) {
                sound.PlayOneShot(Instance.Etc);
                ShowMenuButton(false);
                Instance.ShowBoard(false);
                ShowOption();
                ShowOptionBox();

                for (int i = 0; i < frenzyWavePos.Length; i++) {
                    frenzyWavePos[i].enabled = false;
                }
            }
            else if (gameState == GameState.OPTION) {
                sound.PlayOneShot(Instance.Etc);
                ShowMenuButton();
                ShowOption(false);
                ShowBoard(true);
                ShowOptionBox(false);
            }
            else if (gameState == GameState.CONFIRM_OPTION) {
                // Backing out of the confirm box returns to the option box, whose state is set
                // again by ShowOption's delayed call.
                sound.PlayOneShot(Instance.Etc);
                ShowConfirmBox(false);
                ShowOption();
                ShowOptionBox();
            }
            else if (gameState == GameState.CREDITS) {
                hideCredit.OnClick();
            }
            else if (gameState == GameState.STORE) {
                Instance.ShowStore(false);
            }
            else if (gameState == GameState.STORECASH) {
                Instance.ShowStore2(false);
            }
            else if (gameState == GameState.PopUp) {
                Instance.ShowNoAdsPop(false);
            }
            else if (gameState == GameState.SALE) {
                Instance.ShowSalePop(false);
            }
            else if (gameState == GameState.SALEDOUBLER) {
                Instance.ShowSalePointDoublerPop(false);
            }
            else if (gameState == GameState.NOTIFARCADEHIGHSCORE) {
                Instance.ShowNotifHighScorePop(false);
            }
            else if (gameState == GameState.NOTIFARCADE) {
                // ShowNotifArcadePop restores no state on close, so the scoreboard state is set
                // here by hand.
                Instance.ShowNotifArcadePop(false);
                Instance.gameState = GameState.SCOREBOARD;
            }
            else if (gameState == GameState.INSUFPOP) {
                Instance.ShowInsufficientPop(false);
            }
            else if (gameState == GameState.SCOREBOARD) {
                // The balance count-up coroutines are stopped and the final balance written
                // straight to the label. stageNumber is then decremented and isQuitting set, and
                // expand's quit branch derives the set index from that number when it returns to
                // the stage list.
                ScorePanel.StopCoroutine("coinsound");
                ScorePanel.StopCoroutine("sound");
                ScorePanel.StopCoroutine("TweenBalance");
                ScorePanel.Balance.text = "[ffb628]" + GameData.Instance.data.Balance.ToString("#,##0");
                ScorePanel.GainedBalance.text = "[ffb628]0 [999999])";
                if (!Instance.sound.mute) Instance.sound.PlayOneShot(Instance.Etc);
                Instance.gameState = GameState.NONE;
                GameStageController.Instance.stageNumber--;
                Instance.isQuitting = true;
                Instance.NextStageAnimation();
            }
            // leaderboard
            else if (gameState == GameState.ARCADESCOREBOARD) {
                showLeaderboardScript.OnClick();
            }
            // social
            else if (gameState == GameState.SOCIAL) {
                showSocial.OnClick();
            }
            // tutorial
            else if (gameState == GameState.ARCADETUTORIAL) {
                // The state stays NONE while the carousel fades out, blocking Escape; a one-shot
                // onFinished delegate then calls arctutor to set ARCADEHOME.
                Instance.gameState = GameState.NONE;
                Instance.showCarouselTutorial(false);
                Instance.ShowBackButton();
                Instance.TweenAlphaHelper(Instance.HomeAlpha);
                EventDelegate a = new EventDelegate(this, "arctutor");
                a.oneShot = true;
                Instance.CarouselTutorial.onFinished.Add(a);
            }
            else if (gameState == GameState.ACHIEVEMENT) {
                Instance.hideAchievement.OnClick();
            }
        }
    }

    /// <summary>
    /// Reached only through the one-shot EventDelegate added by the tutorial Escape branch.
    /// </summary>
    void arctutor() {
        Instance.gameState = GameState.ARCADEHOME;
    }

    /// <summary>
    /// Once the master extender is owned, both price holders turn green and lose their colliders so
    /// it cannot be bought again, and the counter label is restyled to show "8" rotated 90 degrees
    /// in aparajfont. UpdateItemText repeats the same restyle, so the two blocks have to change
    /// together.
    /// </summary>
    public void TimeExtenderMasterOwned() {
        if (GameData.Instance.data.timeExtenderMaster == 1) {
            ExtenderMasterPriceHolder.color = ExtenderMasterPriceHolder2.color = Color.green;
            ExtenderMasterPriceHolder.collider.enabled = ExtenderMasterPriceHolder2.collider.enabled = false;
            ExtenderMasterPriceLabelA.color = ExtenderMasterPriceLabelC.color = Color.green;
            ExtenderMasterPriceLabelA.alignment = ExtenderMasterPriceLabelC.alignment = NGUIText.Alignment.Center;
            ExtenderMasterPriceLabelA.transform.localPosition = new Vector3(-.8f, 0, 0);
            ExtenderMasterPriceLabelA.gameObject.SetActive(true);

            labelTimeExt.trueTypeFont = aparajfont;
            labelTimeExt.pivot = UIWidget.Pivot.Center;
            labelTimeExt.transform.localPosition = new Vector3(115, 0, 0);
            labelTimeExt.transform.localRotation = Quaternion.Euler(0, 0, 90);
            labelTimeExt.GetComponent<UILabel>().fontSize = 90;

            labelTimeExt.GetComponent<UILabel>().text = "8";
            ExtenderMasterPriceLabelA.text = ExtenderMasterPriceLabelC.text = "Purchased";
            ExtenderMasterPriceLabelB.text = string.Empty;
        }
    }

    /// <summary>
    /// Once ads are removed, every IAP collider is disabled and every IAP description and sprite
    /// hidden.
    /// </summary>
    public void NoAdsOwned() {
        if (GameData.Instance.data.showAdvertisement == 0) {
            NoAdsPriceHolder.color = Color.green;
            NoAdsPriceLabelA.color = Color.green;
            NoAdsPriceLabelA.alignment = NGUIText.Alignment.Center;
            NoAdsPriceLabelA.text = "Purchased";
            NoAdsPriceLabelB.text = string.Empty;
            for (int i = 0; i < IAPCollider.Length; i++) {
                IAPCollider[i].enabled = false;
            }

            for (int i = 0; i < IAPDesc.Length; i++) {
                IAPDesc[i].SetActive(false);
            }

            for (int i = 0; i < IAPSprite.Length; i++) {
                IAPSprite[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Owned doubler: both price holders turn green and lose their colliders, and the info sprite
    /// gives way to the owned text.
    /// </summary>
    public void DoublerOwned() {
        if (GameData.Instance.data.pointDoubler == 1) {
            DoublerPriceHolder.color = DoublerPriceHolder2.color = Color.green;
            DoublerPriceHolder.collider.enabled = DoublerPriceHolder2.collider.enabled = false;
            DoublerPriceLabelA.color = DoublerPriceLabelC.color = Color.green;
            DoublerPriceLabelA.alignment = DoublerPriceLabelC.alignment = NGUIText.Alignment.Center;
            DoublerPriceLabelA.text = DoublerPriceLabelC.text = "Purchased";
            DoublerPriceLabelB.text = string.Empty;
            doublerInfo.alpha = 0;
            doublerText.alpha = 1;
        }
    }

    /// <summary>
    /// Exactly one of the two Zen panels is active, chosen by the zenMode flag.
    /// </summary>
    public void ZenOwned() {
        if (GameData.Instance.data.zenMode == 1) {
            zenPurchased.SetActive(true);
            zenNotPurchased.SetActive(false);
        }
        else {
            zenPurchased.SetActive(false);
            zenNotPurchased.SetActive(true);
        }
    }

    public void ErrorLho(string message) {
        error.ShowError(message);
    }

    /// <summary>
    /// Stops the balance count-up, then writes the balance to every balance label: all but the last
    /// in gold, the last in cyan, so balText needs at least one entry. Item counters and the master
    /// extender label are refreshed from the saved data.
    /// </summary>
    public void UpdateItemText() {
        ScorePanel.StopCoroutine("TweenBalance");
        ScorePanel.GainedBalance.text = "[ffb638]0 [999999])";

        for (int i = 0; i < balText.Length - 1; i++) {
            balText[i].text = "[ffb628]" + GameData.Instance.data.Balance.ToString("#,##0");
        }

        balText[balText.Length - 1].text = "[00ffff]" + GameData.Instance.data.Balance.ToString("#,##0");
        for (int i = 0; i < colorText.Length; i++) {
            colorText[i].text = GameData.Instance.data.colorSolution.ToString();
        }

        for (int i = 0; i < trackText.Length; i++) {
            trackText[i].text = GameData.Instance.data.trackback.ToString();
        }

        for (int i = 0; i < skipText.Length; i++) {
            skipText[i].text = GameData.Instance.data.skipArcade.ToString();
        }

        for (int i = 0; i < timeExtenderText.Length; i++) {
            timeExtenderText[i].text = GameData.Instance.data.timeExtender.ToString();
        }

        if (GameData.Instance.data.timeExtenderMaster == 1) {
            labelTimeExt.trueTypeFont = aparajfont;
            labelTimeExt.pivot = UIWidget.Pivot.Center;
            labelTimeExt.transform.localPosition = new Vector3(115, 0, 0);
            labelTimeExt.transform.localRotation = Quaternion.Euler(0, 0, 90);
            labelTimeExt.GetComponent<UILabel>().fontSize = 90;

            labelTimeExt.GetComponent<UILabel>().text = "8";
        }
    }

    public void UpdateMovesText() {
        // Shows moves used over moves allowed, for example "3 / 5".
        MovesText.text = GameStageController.Instance.currentStageMoves + " / " +
                         GameStageController.Instance.stageMoves;
    }


    /// <summary>
    /// The SetState methods are reached through Invoke by name, after a delay that lets the opening
    /// tween finish before Escape can act on the new screen.
    /// </summary>
    void SetStateOption() {
        gameState = GameState.OPTION;
    }

    void SetStateConfirmOption() {
        gameState = GameState.CONFIRM_OPTION;
    }

    /// <summary>
    /// Only moves from NONE, so a state set by something else during the 0.5 s delay (the option
    /// screen, say) is not overwritten.
    /// </summary>
    void SetStateInGame() {
        if (gameState == GameState.NONE) {
            gameState = GameState.IN_GAME;
        }
    }

    void SetStateMainMenu() {
        gameState = GameState.MAINMENU;
    }

    /// <summary>
    /// Detaches the listener from any earlier dialog before creating the new one, so an old
    /// dialog's result cannot run OnDialogClose.
    /// </summary>
    void DialogPopUp() {
        if (!isCloseActive) {
            if (close != null) close.removeEventListener("complete", OnDialogClose);
            close = AndroidDialog.Create("Close Linken?", "Are you sure you want to close Linken?");
            isCloseActive = true;
            close.addEventListener("complete", OnDialogClose);
        }
    }

    /// <summary>
    /// Detaches itself, then hands the result to closeapp by name.
    /// </summary>
    void OnDialogClose(CEvent e) {
        close.removeEventListener("complete", OnDialogClose);
        StartCoroutine("closeapp", e);
    }

    /// <summary>
    /// Yes quits the app. For any answer, isCloseActive stays set for 0.3 s, so an Escape press in
    /// that window does not open a new dialog.
    /// </summary>
    IEnumerator closeapp(CEvent e) {
        switch ((AndroidDialogResult) (int) e.data) {
            case AndroidDialogResult.YES:
                Debug.Log("Yes button pressed");
                Application.Quit();
                break;
            case AndroidDialogResult.NO:
                Debug.Log("No button pressed");
                break;
        }

        yield return new WaitForSeconds(0.3f);
        isCloseActive = false;
    }

    /// <summary>
    /// Prompts only while the player has not rated and the remind time has passed; the return value
    /// tells the caller whether a prompt was shown.
    /// </summary>
    public bool RateUs() {
        if (GameData.Instance.isRate == 0 && DateTime.Now > GameData.Instance.remindRate) {
            DoRateUs();
            return true;
        }

        return false;
    }

    private void DoRateUs() {
        AndroidDialog PopUpAndroid =
            AndroidDialog.Create("Rate Us", rateText);
        PopUpAndroid.addEventListener("complete", OnRateClose);
    }

    /// <summary>
    /// Rated and declined both stop future prompts; remind pushes the next prompt two days out.
    /// remindRate is saved as DateTime.ToString text, so whatever reads it back has to parse that
    /// format.
    /// </summary>
    void onIOSRateClose(CEvent e) {
        var dispatcher = e.dispatcher as IOSRateUsPopUp;
        dispatcher.removeEventListener("complete", onIOSRateClose);

        switch ((IOSDialogResult) (int) e.data) {
            case IOSDialogResult.RATED:
                Debug.Log("Yes button pressed");
                GameData.Instance.isRate = 1;
                PlayerPrefs.SetInt("isRate", 1);
                break;
            case IOSDialogResult.REMIND:
                GameData.Instance.remindRate = DateTime.Now.AddDays(2);
                PlayerPrefs.SetString("remindRate", GameData.Instance.remindRate.ToString());
                break;
            case IOSDialogResult.DECLINED:
                GameData.Instance.isRate = 1;
                PlayerPrefs.SetInt("isRate", 1);
                break;
        }
    }

    /// <summary>
    /// Yes opens the store rating page and stops future prompts; no postpones by one day. Any other
    /// result changes nothing, so RateUs asks again at its next check.
    /// </summary>
    void OnRateClose(CEvent e) {
        var dispatcher = e.dispatcher as AndroidDialog;
        dispatcher.removeEventListener("complete", OnRateClose);

        switch ((AndroidDialogResult) (int) e.data) {
            case AndroidDialogResult.YES:
                Debug.Log("Yes button pressed");
                AndroidNativeUtility.OpenAppRatingPage(rateUrl);
                GameData.Instance.isRate = 1;
                PlayerPrefs.SetInt("isRate", 1);
                break;
            case AndroidDialogResult.NO:
                GameData.Instance.remindRate = DateTime.Now.AddDays(1);
                PlayerPrefs.SetString("remindRate", GameData.Instance.remindRate.ToString());
                break;
        }
    }

    /// <summary>
    /// Alternative prompt through the plugin's rate-us popup, which takes the rating link itself;
    /// its handler only detaches the listener.
    /// </summary>
    private void RateDialogPopUp() {
        AndroidRateUsPopUp rateUsPopUp =
            AndroidRateUsPopUp.Create("Rate Us", rateText, rateUrl);
        rateUsPopUp.addEventListener("complete", OnRatePopUpClose);
    }

    private void OnRatePopUpClose(CEvent e) {
        var dispatcher = e.dispatcher as AndroidRateUsPopUp;
        dispatcher.removeEventListener("complete", OnRatePopUpClose);

        var eventData = e.data.ToString();
    }


    // <summary>
    // Shows simple Notif pop up.
    // </summary>
    public void ShowSimpleNotif(string text) {
        // Resets and plays forward without first setting the direction, so it relies on the
        // tween's last direction being forward.
        SimpleNotifAlpha.enabled = true;
        SimpleNotifAlpha.ResetToBeginning();
        SimpleNotifAlpha.PlayForward();

        SimpleNotifScale.enabled = true;
        SimpleNotifScale.ResetToBeginning();
        SimpleNotifScale.PlayForward();
        SimpleNotifText.text = text;
    }

    public void ShowScore(int point, bool toggle = true) {
        ScorePanel.Animate(point, toggle);
    }

    /// <summary>
    /// Slides the three board panels together. The current y is copied into both ends of
    /// PiecePanel's tween so the move is horizontal from wherever the board sits, and the line and
    /// checker panels reuse those ends. Reverse slides in, forward slides out.
    /// </summary>
    public void ShowBoard(bool toggle = true) {
        if (toggle) {
            PiecePanel.GetComponent<TweenPosition>().from = new Vector3(PiecePanel.GetComponent<TweenPosition>().from.x,
                PiecePanel.GetComponent<TweenPosition>().transform.localPosition.y,
                PiecePanel.GetComponent<TweenPosition>().from.z);
            PiecePanel.GetComponent<TweenPosition>().to = new Vector3(PiecePanel.GetComponent<TweenPosition>().to.x,
                PiecePanel.GetComponent<TweenPosition>().transform.localPosition.y,
                PiecePanel.GetComponent<TweenPosition>().to.z);
            PiecePanel.GetComponent<TweenPosition>().enabled = true;
            PiecePanel.GetComponent<TweenPosition>().PlayReverse();

            DummyLinePanel.GetComponent<TweenPosition>().from = PiecePanel.GetComponent<TweenPosition>().from;
            DummyLinePanel.GetComponent<TweenPosition>().to = PiecePanel.GetComponent<TweenPosition>().to;
            DummyLinePanel.GetComponent<TweenPosition>().enabled = true;
            DummyLinePanel.GetComponent<TweenPosition>().PlayReverse();

            CheckerPanel.GetComponent<TweenPosition>().from = PiecePanel.GetComponent<TweenPosition>().from;
            CheckerPanel.GetComponent<TweenPosition>().to = PiecePanel.GetComponent<TweenPosition>().to;
            CheckerPanel.GetComponent<TweenPosition>().enabled = true;
            CheckerPanel.GetComponent<TweenPosition>().PlayReverse();

            // Waves resume only while frenzy is running, but hiding the board stops them in every
            // case.
            if (ArcadeGenerator.Instance.isFrenzy) {
                for (int i = 0; i < frenzyWavePos.Length; i++) {
                    frenzyWavePos[i].enabled = true;
                }
            }
        }
        else {
            PiecePanel.GetComponent<TweenPosition>().from = new Vector3(PiecePanel.GetComponent<TweenPosition>().from.x,
                PiecePanel.GetComponent<TweenPosition>().transform.localPosition.y,
                PiecePanel.GetComponent<TweenPosition>().from.z);
            PiecePanel.GetComponent<TweenPosition>().to = new Vector3(PiecePanel.GetComponent<TweenPosition>().to.x,
                PiecePanel.GetComponent<TweenPosition>().transform.localPosition.y,
                PiecePanel.GetComponent<TweenPosition>().to.z);
            PiecePanel.GetComponent<TweenPosition>().enabled = true;
            PiecePanel.GetComponent<TweenPosition>().PlayForward();

            DummyLinePanel.GetComponent<TweenPosition>().from = PiecePanel.GetComponent<TweenPosition>().from;
            DummyLinePanel.GetComponent<TweenPosition>().to = PiecePanel.GetComponent<TweenPosition>().to;
            DummyLinePanel.GetComponent<TweenPosition>().enabled = true;
            DummyLinePanel.GetComponent<TweenPosition>().PlayForward();

            CheckerPanel.GetComponent<TweenPosition>().from = PiecePanel.GetComponent<TweenPosition>().from;
            CheckerPanel.GetComponent<TweenPosition>().to = PiecePanel.GetComponent<TweenPosition>().to;
            CheckerPanel.GetComponent<TweenPosition>().enabled = true;
            CheckerPanel.GetComponent<TweenPosition>().PlayForward();

            for (int i = 0; i < frenzyWavePos.Length; i++) {
                frenzyWavePos[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Store top and bottom bars use the same direction, reset and replay pattern as
    /// showLeaderboard, so each call restarts the slide from its start.
    /// </summary>
    public void ShowStoreTop(bool toggle = true) {
        if (toggle) {
            StoreTop.enabled = true;
            StoreTop.PlayForward();
            StoreTop.ResetToBeginning();
            StoreTop.PlayForward();
        }
        else {
            StoreTop.enabled = true;
            StoreTop.PlayReverse();
            StoreTop.ResetToBeginning();
            StoreTop.PlayReverse();
        }
    }

    public void ShowStoreBottom(bool toggle = true) {
        if (toggle) {
            StoreBottom.enabled = true;
            StoreBottom.PlayForward();
            StoreBottom.ResetToBeginning();
            StoreBottom.PlayForward();
        }
        else {
            StoreBottom.enabled = true;
            StoreBottom.PlayReverse();
            StoreBottom.ResetToBeginning();
            StoreBottom.PlayReverse();
        }
    }


    // salepop
    public void ShowSalePopFade(bool toggle = true) {
        if (toggle) {
            SalePopUpFade.enabled = true;
            SalePopUpFade.PlayForward();
            SalePopUpFade.ResetToBeginning();
            SalePopUpFade.PlayForward();
        }
        else {
            SalePopUpFade.enabled = true;
            SalePopUpFade.PlayReverse();
            SalePopUpFade.ResetToBeginning();
            SalePopUpFade.PlayReverse();
        }
    }

    /// <summary>
    /// Opening also pops the icon's scale tween; closing only fades it, leaving the scale as it is.
    /// </summary>
    public void ShowSaleIcon(bool toggle = true) {
        if (toggle) {
            SaleIcon.enabled = true;
            SaleIcon.PlayForward();
            SaleIcon.ResetToBeginning();
            SaleIcon.PlayForward();

            SaleIconScale.enabled = true;
            SaleIconScale.PlayForward();
            SaleIconScale.ResetToBeginning();
            SaleIconScale.PlayForward();
        }
        else {
            SaleIcon.enabled = true;
            SaleIcon.PlayReverse();
            SaleIcon.ResetToBeginning();
            SaleIcon.PlayReverse();
        }
    }

    public void ShowSaleIcon2(bool toggle = true) {
        if (toggle) {
            SaleIcon2.enabled = true;
            SaleIcon2.PlayForward();
            SaleIcon2.ResetToBeginning();
            SaleIcon2.PlayForward();

            SaleIconScale2.enabled = true;
            SaleIconScale2.PlayForward();
            SaleIconScale2.ResetToBeginning();
            SaleIconScale2.PlayForward();
        }
        else {
            SaleIcon2.enabled = true;
            SaleIcon2.PlayReverse();
            SaleIcon2.ResetToBeginning();
            SaleIcon2.PlayReverse();
        }
    }

    /// <summary>
    /// Opening saves the state, marks the offer as automatic and sets SALEDOUBLER so Escape closes
    /// it. Closing restores the state but always sets the source to Scoreboard, whatever the popup
    /// opened over.
    /// </summary>
    public void ShowSalePointDoublerPop(bool toggle = true) {
        if (toggle) {
            ShowSalePopFade();
            _prevSalePopState = gameState;
            SaleSource = AdLocation.Auto;
            gameState = GameState.SALEDOUBLER;
            SalePointDoubler.enabled = true;
            SalePointDoubler.PlayForward();
            SalePointDoubler.ResetToBeginning();
            SalePointDoubler.PlayForward();

            SalePointDoublerScale1.enabled = true;
            SalePointDoublerScale1.PlayForward();
            SalePointDoublerScale1.ResetToBeginning();
            SalePointDoublerScale1.PlayForward();
        }
        else {
            ShowSalePopFade(false);
            gameState = _prevSalePopState;
            SaleSource = AdLocation.Scoreboard;
            SalePointDoubler.enabled = true;
            SalePointDoubler.PlayReverse();
            SalePointDoubler.ResetToBeginning();
            SalePointDoubler.PlayReverse();

            SalePointDoublerScale2.enabled = true;
            SalePointDoublerScale2.PlayForward();
            SalePointDoublerScale2.ResetToBeginning();
            SalePointDoublerScale2.PlayForward();
        }
    }

    /// <summary>
    /// The source follows the state underneath. Over the scoreboard it is Auto while open and
    /// Scoreboard after closing; over the store or cash store it is Store or StoreCash both ways;
    /// over anything else it is left unchanged.
    /// </summary>
    public void ShowSalePop(bool toggle = true) {
        if (toggle) {
            ShowSalePopFade();
            _prevSalePopState = gameState;
            if (gameState == GameState.SCOREBOARD) SaleSource = AdLocation.Auto;
            if (gameState == GameState.STORE) SaleSource = AdLocation.Store;
            if (gameState == GameState.STORECASH) SaleSource = AdLocation.StoreCash;
            gameState = GameState.SALE;
            SalePop.enabled = true;
            SalePop.PlayForward();
            SalePop.ResetToBeginning();
            SalePop.PlayForward();

            SalePopScale1.enabled = true;
            SalePopScale1.PlayForward();
            SalePopScale1.ResetToBeginning();
            SalePopScale1.PlayForward();
        }
        else {
            ShowSalePopFade(false);
            gameState = _prevSalePopState;
            if (gameState == GameState.SCOREBOARD) SaleSource = AdLocation.Scoreboard;
            if (gameState == GameState.STORE) SaleSource = AdLocation.Store;
            if (gameState == GameState.STORECASH) SaleSource = AdLocation.StoreCash;
            SalePop.enabled = true;
            SalePop.PlayReverse();
            SalePop.ResetToBeginning();
            SalePop.PlayReverse();

            SalePopScale2.enabled = true;
            SalePopScale2.PlayForward();
            SalePopScale2.ResetToBeginning();
            SalePopScale2.PlayForward();
        }
    }

    // notifpop
    public void ShowNotifPopFade(bool toggle = true) {
        if (toggle) {
            NotifPopUpFade.enabled = true;
            NotifPopUpFade.PlayForward();
            NotifPopUpFade.ResetToBeginning();
            NotifPopUpFade.PlayForward();
        }
        else {
            NotifPopUpFade.enabled = true;
            NotifPopUpFade.PlayReverse();
            NotifPopUpFade.ResetToBeginning();
            NotifPopUpFade.PlayReverse();
        }
    }

    /// <summary>
    /// The state is saved only when it is not NONE, so opening during a transition keeps the older
    /// saved state. While the popup is up the state is NONE, so Escape does nothing for it.
    /// </summary>
    public void ShowNotifPop(bool toggle = true) {
        if (toggle) {
            ShowNotifPopFade();
            if (gameState != GameState.NONE) _prevNotifPopState = gameState;
            gameState = GameState.NONE;
            NotifPop.enabled = true;
            NotifPop.PlayForward();
            NotifPop.ResetToBeginning();
            NotifPop.PlayForward();
            NotifPopScale1.enabled = true;
            NotifPopScale1.PlayForward();
            NotifPopScale1.ResetToBeginning();
            NotifPopScale1.PlayForward();
        }
        else {
            ShowNotifPopFade(false);
            gameState = _prevNotifPopState;
            NotifPop.enabled = true;
            NotifPop.PlayReverse();
            NotifPop.ResetToBeginning();
            NotifPop.PlayReverse();
            NotifPopScale2.enabled = true;
            NotifPopScale2.PlayForward();
            NotifPopScale2.ResetToBeginning();
            NotifPopScale2.PlayForward();
        }
    }

    // notifArcadePop
    public void ShowNotifArcadePop(bool toggle = true) {
        if (toggle) {
            ShowNotifPopFade();
            gameState = GameState.NOTIFARCADE;
            NotifArcadePop.enabled = true;
            NotifArcadePop.PlayForward();
            NotifArcadePop.ResetToBeginning();
            NotifArcadePop.PlayForward();
            NotifArcadeScale1.enabled = true;
            NotifArcadeScale1.PlayForward();
            NotifArcadeScale1.ResetToBeginning();
            NotifArcadeScale1.PlayForward();
        }
        else {
            ShowNotifPopFade(false);
            NotifArcadePop.enabled = true;
            NotifArcadePop.PlayReverse();
            NotifArcadePop.ResetToBeginning();
            NotifArcadePop.PlayReverse();
            NotifArcadeScale2.enabled = true;
            NotifArcadeScale2.PlayForward();
            NotifArcadeScale2.ResetToBeginning();
            NotifArcadeScale2.PlayForward();
        }
    }

    // notifHighScore
    public void ShowNotifHighScorePop(bool toggle = true) {
        if (toggle) {
            ShowNotifPopFade();
            Invoke("highscorestate", 0.6f);
            gameState = GameState.NONE;
            NotifHighScore.enabled = true;
            NotifHighScore.PlayForward();
            NotifHighScore.ResetToBeginning();
            NotifHighScore.PlayForward();
            NotifHighScoreScale1.enabled = true;
            NotifHighScoreScale1.PlayForward();
            NotifHighScoreScale1.ResetToBeginning();
            NotifHighScoreScale1.PlayForward();
        }
        else {
            ShowNotifPopFade(false);
            NotifHighScore.enabled = true;
            gameState = GameState.ARCADESCOREBOARD;
            NotifHighScore.PlayReverse();
            NotifHighScore.ResetToBeginning();
            NotifHighScore.PlayReverse();
            NotifHighScoreScale2.enabled = true;
            NotifHighScoreScale2.PlayForward();
            NotifHighScoreScale2.ResetToBeginning();
            NotifHighScoreScale2.PlayForward();
        }
    }

    /// <summary>
    /// Reached only through the delayed Invoke in ShowNotifHighScorePop.
    /// </summary>
    void highscorestate() {
        gameState = GameState.NOTIFARCADEHIGHSCORE;
    }


    // insufPop
    public void ShowInsufficientPop(bool toggle = true) {
        if (toggle) {
            ShowNotifPopFade();
            _prevInsufPopState = gameState;
            gameState = GameState.INSUFPOP;
            InsufficientPop.enabled = true;
            InsufficientPop.PlayForward();
            InsufficientPop.ResetToBeginning();
            InsufficientPop.PlayForward();
            InsufficientScale1.enabled = true;
            InsufficientScale1.PlayForward();
            InsufficientScale1.ResetToBeginning();
            InsufficientScale1.PlayForward();
        }
        else {
            ShowNotifPopFade(false);
            gameState = _prevInsufPopState;
            InsufficientPop.enabled = true;
            InsufficientPop.PlayReverse();
            InsufficientPop.ResetToBeginning();
            InsufficientPop.PlayReverse();
            InsufficientScale2.enabled = true;
            InsufficientScale2.PlayForward();
            InsufficientScale2.ResetToBeginning();
            InsufficientScale2.PlayForward();
        }
    }


    /// <summary>
    /// Double-point and no-ads pops share one saved state, and both close paths reverse both
    /// popups, so either close hides whichever is showing. Opening one over the other saves PopUp
    /// as the prior state.
    /// </summary>
    public void ShowDoublePointPop(bool toggle = true) {
        if (toggle) {
            ShowPopUpFade();
            _prevPopState = gameState;
            gameState = GameState.PopUp;
            DoublePointPop.enabled = true;
            DoublePointPop.PlayForward();
            DoublePointPop.ResetToBeginning();
            DoublePointPop.PlayForward();
        }
        else {
            ShowPopUpFade(false);
            gameState = _prevPopState;
            DoublePointPop.enabled = true;
            DoublePointPop.PlayReverse();
            NoAdsPop.enabled = true;
            NoAdsPop.PlayReverse();
        }
    }

    public void ShowNoAdsPop(bool toggle = true) {
        if (toggle) {
            ShowPopUpFade();
            _prevPopState = gameState;
            gameState = GameState.PopUp;
            NoAdsPop.enabled = true;
            NoAdsPop.PlayForward();
            NoAdsPop.ResetToBeginning();
            NoAdsPop.PlayForward();
        }
        else {
            ShowPopUpFade(false);
            gameState = _prevPopState;
            DoublePointPop.enabled = true;
            DoublePointPop.PlayReverse();
            NoAdsPop.enabled = true;
            NoAdsPop.PlayReverse();
        }
    }

    /// <summary>
    /// Billing is set up lazily on first open and the store object activated once. Closing restores
    /// the saved state and sets the source to Scoreboard when returning to either scoreboard, Auto
    /// otherwise.
    /// </summary>
    public void ShowStore(bool toggle = true) {
        if (toggle) {
            if (!GameBilling.isInited) GameBilling.init();
            SaleSource = AdLocation.Store;
            if (!StoreObject.activeSelf) StoreObject.SetActive(true);
            _prevStoreState = gameState;
            gameState = GameState.STORE;
            StorePosition.enabled = true;
            StorePosition.PlayForward();
            StorePosition.ResetToBeginning();
            StorePosition.PlayForward();
        }
        else {
            gameState = _prevStoreState;
            if (gameState == GameState.ARCADESCOREBOARD || gameState == GameState.SCOREBOARD)
                SaleSource = AdLocation.Scoreboard;
            else SaleSource = AdLocation.Auto;
            StorePosition.enabled = true;
            StorePosition.PlayReverse();
            StorePosition.ResetToBeginning();
            StorePosition.PlayReverse();
        }
    }

    /// <summary>
    /// Each open logs a store-visit analytics event. Closing restores _prevState; returning to the
    /// item store gives source Store, so the cash store can sit on top of it.
    /// </summary>
    public void ShowStore2(bool toggle = true) {
        if (toggle) {
            if (!GameBilling.isInited) GameBilling.init();
            SaleSource = AdLocation.StoreCash;
            if (!StoreObject2.activeSelf) StoreObject2.SetActive(true);
            GA.API.Design.NewEvent("Store:Visited", 1f);
            _prevState = gameState;
            gameState = GameState.STORECASH;
            StorePosition2.enabled = true;
            StorePosition2.PlayForward();
            StorePosition2.ResetToBeginning();
            StorePosition2.PlayForward();
            StorePosition3.enabled = true;
            StorePosition3.PlayForward();
            StorePosition3.ResetToBeginning();
            StorePosition3.PlayForward();
        }
        else {
            gameState = _prevState;
            if (gameState == GameState.ARCADESCOREBOARD || gameState == GameState.SCOREBOARD)
                SaleSource = AdLocation.Scoreboard;
            else if (gameState == GameState.STORE) SaleSource = AdLocation.Store;
            else SaleSource = AdLocation.Auto;
            StorePosition2.enabled = true;
            StorePosition2.PlayReverse();
            StorePosition2.ResetToBeginning();
            StorePosition2.PlayReverse();
            StorePosition3.enabled = true;
            StorePosition3.PlayReverse();
            StorePosition3.ResetToBeginning();
            StorePosition3.PlayReverse();
        }
    }

    public void ShowCredit(bool toggle = true) {
        if (toggle) {
            if (!CreditPanel.activeSelf) CreditPanel.SetActive(true);
            creditalpha.enabled = true;
            creditalpha.PlayForward();
            creditalpha.ResetToBeginning();
            creditalpha.PlayForward();
        }
        else {
            creditalpha.enabled = true;
            creditalpha.PlayReverse();
            creditalpha.ResetToBeginning();
            creditalpha.PlayReverse();
        }
    }

    public void ShowFade(bool toggle = true) {
        if (toggle) {
            Fade.enabled = true;
            Fade.PlayForward();
            Fade.ResetToBeginning();
            Fade.PlayForward();
        }
        else {
            Fade.enabled = true;
            Fade.PlayReverse();
            Fade.ResetToBeginning();
            Fade.PlayReverse();
        }
    }

    public void ShowPopUpFade(bool toggle = true) {
        if (toggle) {
            PopUpFade.enabled = true;
            PopUpFade.PlayForward();
            PopUpFade.ResetToBeginning();
            PopUpFade.PlayForward();
        }
        else {
            PopUpFade.enabled = true;
            PopUpFade.PlayReverse();
            PopUpFade.ResetToBeginning();
            PopUpFade.PlayReverse();
        }
    }

    public void ShowGradient(bool toggle = true) {
        if (toggle) {
            GradientPanel.enabled = true;
            GradientPanel.PlayForward();
            GradientPanel.ResetToBeginning();
            GradientPanel.PlayForward();
        }
        else {
            GradientPanel.enabled = true;
            GradientPanel.PlayReverse();
            GradientPanel.ResetToBeginning();
            GradientPanel.PlayReverse();
        }
    }


    public void ShowBullet(bool toggle = true) {
        if (toggle) {
            BulletAlpha.enabled = true;
            BulletAlpha.PlayForward();
            BulletAlpha.ResetToBeginning();
            BulletAlpha.PlayForward();
        }
        else {
            BulletAlpha.enabled = true;
            BulletAlpha.PlayReverse();
            BulletAlpha.ResetToBeginning();
            BulletAlpha.PlayReverse();
        }
    }

    #region Transition

    /// <summary>
    /// ResetToBeginning on an enabled tween restarts the flash in its last direction; the flash
    /// sound plays on the effects source.
    /// </summary>
    private void ShowFlash() {
        Instance.sound.PlayOneShot(Instance.FlashSound);
        Flash.enabled = true;
        Flash.ResetToBeginning();
    }


    /// <summary>
    /// Picks the flash tint from the current colour name; any other name keeps the last tint.
    /// </summary>
    public void ShowSmallFlash() {
        if (GameStageController.Instance.currentcolor == "green") {
            SmallFlashTop.color = new Color(0.411f, 0.827f, 0.827f);
            SmallFlashBottom.color = new Color(0.411f, 0.827f, 0.827f);
        }
        else if (GameStageController.Instance.currentcolor == "orange") {
            SmallFlashTop.color = new Color(0.905f, 0.843f, 0.313f);
            SmallFlashBottom.color = new Color(0.905f, 0.843f, 0.313f);
        }
        else if (GameStageController.Instance.currentcolor == "red") {
            SmallFlashTop.color = new Color(0.953f, 0.36f, 0.145f);
            SmallFlashBottom.color = new Color(0.953f, 0.36f, 0.145f);
        }

        SmallFlash.enabled = true;
        SmallFlash.ResetToBeginning();
    }

    #endregion

    #region Togglable Feature

    /// <summary>
    /// The source's enabled flag is the switch: mute, enabled and the saved "music" key (1 on, 0
    /// off) move together, and ChangeBG checks mute before starting a new clip.
    /// </summary>
    public void ToggleMusic() {
        if (!music.enabled) {
            musicIcon.spriteName = "icon-music";
            music.mute = false;
            music.enabled = true;
            PlayerPrefs.SetInt("music", 1);
        }
        else {
            musicIcon.spriteName = "icon-no-music";
            music.mute = true;
            music.enabled = false;
            PlayerPrefs.SetInt("music", 0);
        }
    }

    /// <summary>
    /// Same switch for effects, saved under "sound".
    /// </summary>
    public void ToggleSound() {
        if (!sound.enabled) {
            soundIcon.spriteName = "icon-sound";
            sound.mute = false;
            sound.enabled = true;
            PlayerPrefs.SetInt("sound", 1);
        }
        else {
            soundIcon.spriteName = "icon-no-sound";
            sound.mute = true;
            sound.enabled = false;
            PlayerPrefs.SetInt("sound", 0);
        }
    }

    #endregion

    #region GameState Feature

    /// <summary>
    /// Sets NONE for every call; the delayed SetStateInGame in ShowMenuButton is what returns the
    /// game to IN_GAME.
    /// </summary>
    public void ShowTimeMoves(bool toggle = true) {
        gameState = GameState.NONE;
        if (toggle) {
            TimeMoves.enabled = true;
            TimeMoves.PlayForward();
        }
        else {
            TimeMoves.enabled = true;
            TimeMoves.PlayReverse();
        }
    }

    /// <summary>
    /// The two item buttons are reset before the panel shows, so their per-stage state starts
    /// clean.
    /// </summary>
    public void ShowItemPanel(bool toggle = true) {
        gameState = GameState.NONE;
        if (toggle) {
            itemColorSolution.Reset();
            trackback.Reset();
            ItemPanel.enabled = true;
            ItemPanel.PlayForward();
        }
        else {
            ItemPanel.enabled = true;
            ItemPanel.PlayReverse();
        }
    }

    /// <summary>
    /// Zen hides the time and moves bar even when showing, since that mode shows neither. Showing
    /// brings back IN_GAME after 0.5 s through SetStateInGame; hiding leaves the state at NONE for
    /// the caller to set.
    /// </summary>
    public void ShowMenuButton(bool toggle = true) {
        gameState = GameState.NONE;
        if (gameMode == GameMode.Zen) {
            ShowTimeMoves(false);
        }
        else {
            ShowTimeMoves(toggle);
        }

        ShowItemPanel(toggle);
        ShowStoreBottom(toggle);
        if (toggle)
        {
            MenuButton.enabled = true;
            MenuButton.PlayForward();
            Invoke("SetStateInGame", 0.5f);
        }
        else {
            MenuButton.enabled = true;
            MenuButton.PlayReverse();
        }
    }

    public void ShowBackButton(bool toggle = true) {
        if (toggle) {
            BackButton.enabled = true;
            BackButton.PlayForward();
            BackButton.ResetToBeginning();
            BackButton.PlayForward();
        }
        else {
            BackButton.enabled = true;
            BackButton.PlayReverse();
            BackButton.ResetToBeginning();
            BackButton.PlayReverse();
        }
    }

    /// <summary>
    /// Sets isPause and fades the backdrop; OPTION is set half a second after opening, while
    /// closing leaves NONE behind.
    /// </summary>
    public void ShowOption(bool toggle = true) {
        gameState = GameState.NONE;
        if (toggle) {
            Instance.isPause = true;
            ShowFade(true);

            Invoke("SetStateOption", 0.5f);
        }
        else {
            Instance.isPause = false;
            ShowFade(false);
        }
    }

    public void ShowOptionBox(bool toggle = true) {
        if (toggle) {
            OptionBox.enabled = true;
            OptionBox.PlayForward();
        }
        else {
            OptionBox.enabled = true;
            OptionBox.PlayReverse();
        }
    }

    /// <summary>
    /// PlayForward then ResetToBeginning leaves both tweens at their start, running, so the box
    /// replays from the beginning; CONFIRM_OPTION follows after 0.5 s.
    /// </summary>
    public void ShowConfirmBox(bool toggle = true) {
        if (toggle) {
            ConfirmBox.enabled = true;
            ConfirmBox.PlayForward();
            ConfirmBox.ResetToBeginning();
            ConfirmBox2.enabled = true;
            ConfirmBox2.PlayForward();
            ConfirmBox2.ResetToBeginning();
            Invoke("SetStateConfirmOption", 0.5f);
        }
        else {
            ConfirmBox.enabled = true;
            ConfirmBox.PlayReverse();
            ConfirmBox.ResetToBeginning();
            ConfirmBox2.enabled = true;
            ConfirmBox2.PlayReverse();
            ConfirmBox2.ResetToBeginning();
        }
    }

    private void ShowNotification() {
        // Chapter number from a 1-based stage number and 40 stages a chapter, plus two: stage 40
        // gives 39 / 40 = 0, plus 2, so "Chapter II - Unlocked". The int division already floors.
        int _currentSet = Mathf.FloorToInt((GameStageController.Instance.stageNumber - 1) / 40) + 2;
        Notification.transform.FindChild("Label").GetComponent<UILabel>().text = "Chapter " +
                                                                                 Roman.ToRoman(_currentSet) +
                                                                                 " - Unlocked";
        Notification.enabled = true;
        Notification.ResetToBeginning();
    }

    public void showStageLabel(bool toggle = true) {
        if (toggle) {
            StageLblPanel.enabled = true;
            // Uses a 0-based stage number here: 45 gives 45 / 40 + 1 = 2 and 45 % 40 + 1 = 6, so
            // "II - 6".
            stageLbl.text = Roman.ToRoman(Mathf.FloorToInt(GameStageController.Instance.stageNumber / 40 + 1)) + " - " + (GameStageController.Instance.stageNumber % 40 + 1);
            StageLblPanel.PlayForward();
            StageLblPanel.ResetToBeginning();
            StageLblPanel.PlayForward();
        }
        else {
            StageLblPanel.enabled = true;
            StageLblPanel.PlayReverse();
            StageLblPanel.ResetToBeginning();
            StageLblPanel.PlayReverse();
        }
    }

    #endregion

    /// <summary>
    /// Keeps drawing a random index until the clip differs from the previous one, so the same piece
    /// sound does not play twice in a row.
    /// </summary>
    public AudioClip GetSound() {
        int i = Random.Range(0, PieceSound.Length);
        while (PieceSound[i] == lastSound) {
            i = Random.Range(0, PieceSound.Length);
        }

        lastSound = PieceSound[i];
        return PieceSound[i];
    }


    public void TweenCamera(float widthbase) {
        float cameraHeight = Screen.height;
        float cameraWidth = Screen.width;

        float scaleY = widthbase * cameraHeight / (cameraWidth);
        float firstCamScale = (scaleY / (10 * 20));
    }

    // use this for arcade
    public void tweenCamArcade() {
        int heighttest = 0;
        if (deviceType == DeviceResolution.iPad || deviceType == DeviceResolution.iPhone4) {
            heighttest = 4;
        }
        else {
            heighttest = 5;
        }

        if (ArcadeGenerator.Instance.stageSize.x < heighttest && ArcadeGenerator.Instance.stageSize.y < heighttest &&
            deviceType != DeviceResolution.iPad) {
            // A 5 by 6 board on iPhone5 fails the first three tests and takes the fourth:
            // widthbase 5 * 330 = 1650, ratio 1125 / 1650, about 0.68.
            float widthbase = ArcadeGenerator.Instance.stageSize.x < 3
                ? 990
                : ArcadeGenerator.Instance.stageSize.x * 330f;
            Instance.TweenPiecePanel(widthbase);
        }
        else if (ArcadeGenerator.Instance.stageSize.x > ArcadeGenerator.Instance.stageSize.y) {
            float widthbase = ArcadeGenerator.Instance.stageSize.x < 3
                ? 990
                : ArcadeGenerator.Instance.stageSize.x * 330f;
            Instance.TweenPiecePanel(widthbase);
        }
        else if (ArcadeGenerator.Instance.stageSize.x == ArcadeGenerator.Instance.stageSize.y &&
                 deviceType != DeviceResolution.iPad) {
            float widthbase = ArcadeGenerator.Instance.stageSize.x < 3
                ? 990
                : ArcadeGenerator.Instance.stageSize.x * 330f;
            Instance.TweenPiecePanel(widthbase);
        }
        else if (ArcadeGenerator.Instance.stageSize.x - ArcadeGenerator.Instance.stageSize.y == -1 &&
                 deviceType == DeviceResolution.iPhone5) {
            float widthbase = ArcadeGenerator.Instance.stageSize.x < 3
                ? 990
                : ArcadeGenerator.Instance.stageSize.x * 330f;
            Instance.TweenPiecePanel(widthbase);
        }
        else {
            // temp is extra height padding from the aspect ratio. The last branch reduces to y, so
            // an iPad 4 by 6 board gets temp 6 and widthbase (6 + 6) * 330 * 1125 / 2000 = 2227.5,
            // ratio about 0.505.
            float temp;
            if ((float) Screen.height / Screen.width > 1.7f) {
                temp = 1.2f;
            }
            else if ((float) Screen.height / Screen.width >= 1.6) {
                temp = 1.8f;
            }
            else if (deviceType == DeviceResolution.iPhone4) {
                temp = 2.8f;
            }
            else {
                temp = 4f + (ArcadeGenerator.Instance.stageSize.y - 4f);
            }


            float widthbase = (ArcadeGenerator.Instance.stageSize.y + temp) * 330f * 1125 / 2000;
            Instance.TweenPiecePanel(widthbase);
        }
    }

    /// <summary>
    /// Fits and starts a board: ratio = 1125 / widthbase, so 990 gives about 1.136 and 1650 about
    /// 0.682. The three board panels scale to that ratio, from one in Classic (expand resets them
    /// to one) or from their current scale otherwise. The background scales to 1.1 * ratio but
    /// never below one, with its from value reset only in Classic.
    /// </summary>
    public void TweenPiecePanel(float widthbase) {
        // Both items' OneTimePass flags are cleared here; Tutorial steps 10 and 11 set them again
        // on the stages that grant them.
        itemColorSolution.OneTimePass = false;
        trackback.OneTimePass = false;

        ShowMenuButton();
        if (gameMode == GameMode.Classic) {
            showStageLabel();
        }

        float ratio = 1125f / widthbase;

        Mult = ratio;

        if (gameMode == GameMode.Classic) {
            scalePiecePanel.from = new Vector3(1, 1, 1);
        }
        else {
            scalePiecePanel.from = PiecePanel.localScale;
        }

        scalePiecePanel.to = new Vector3(ratio, ratio, ratio);
        scalePiecePanel.delay = 0;
        scalePiecePanel.enabled = true;
        scalePiecePanel.ResetToBeginning();

        TweenScale scaleSCurrentLine = Instance.DummyLinePanel.GetComponent<TweenScale>();
        if (gameMode == GameMode.Classic) {
            scaleDummyLine.from = new Vector3(1, 1, 1);
        }
        else {
            scaleDummyLine.from = DummyLinePanel.localScale;
        }

        scaleDummyLine.to = new Vector3(ratio, ratio, ratio);
        scaleDummyLine.delay = 0;
        scaleDummyLine.enabled = true;
        scaleDummyLine.ResetToBeginning();

        if (gameMode == GameMode.Classic) {
            scaleChecker.from = new Vector3(1, 1, 1);
        }
        else {
            scaleChecker.from = CheckerPanel.localScale;
        }

        scaleChecker.to = new Vector3(ratio, ratio, ratio);
        scaleChecker.delay = 0;
        scaleChecker.enabled = true;
        scaleChecker.ResetToBeginning();

        if (Instance.Background != null) {
            TweenScale scaleBackground = Instance.Background.GetComponent<TweenScale>();
            if (gameMode == GameMode.Classic) {
                scaleBackground.from = new Vector3(1.1f, 1.1f, 1.1f);
            }

            float f = 1.1f * ratio < 1 ? 1 : 1.1f * ratio;
            scaleBackground.to = new Vector3(f, f, f);
            scaleBackground.duration = .4f;
            scaleBackground.delay = 0f;
            scaleBackground.animationCurve = scaleChecker.animationCurve;
            scaleBackground.enabled = true;
            scaleBackground.ResetToBeginning();
        }

        // tutorial
        if (GameStageController.Instance.stageNumber < 13 && gameMode == GameMode.Classic) {
            // call tutorial
            StopCoroutine("Tutorial");

            StartCoroutine("Tutorial", GameStageController.Instance.stageNumber);

            GameStageController.Instance.StartCoroutine("StartTimer");
        }
        else {
            GameStageController.Instance.StartCoroutine("StartTimer");
        }

        UpdateMovesText();
    }

    /// <summary>
    /// Height-based fit: ratio = 2000 / heightbase, so 2500 gives 0.8. All three panels start from
    /// one, and the background goes to 1.1 * ratio with no lower bound.
    /// </summary>
    public void TweenPiecePanel2(float heightbase) {
        instance.ShowMenuButton();
        float ratio = 2000 / heightbase;

        Mult = ratio;

        TweenScale scaleSCurrentPiece = Instance.PiecePanel.GetComponent<TweenScale>();
        scaleSCurrentPiece.from = new Vector3(1, 1, 1);
        scaleSCurrentPiece.to = new Vector3(ratio, ratio, ratio);
        scaleSCurrentPiece.enabled = true;
        scaleSCurrentPiece.ResetToBeginning();

        TweenScale scaleSCurrentLine = Instance.DummyLinePanel.GetComponent<TweenScale>();
        scaleSCurrentLine.from = new Vector3(1, 1, 1);
        scaleSCurrentLine.to = new Vector3(ratio, ratio, ratio);
        scaleSCurrentLine.enabled = true;
        scaleSCurrentLine.ResetToBeginning();

        TweenScale scaleSCurrentChecker = Instance.CheckerPanel.GetComponent<TweenScale>();
        scaleSCurrentChecker.from = new Vector3(1, 1, 1);
        scaleSCurrentChecker.to = new Vector3(ratio, ratio, ratio);
        scaleSCurrentChecker.enabled = true;
        scaleSCurrentChecker.ResetToBeginning();

        TweenScale scale = Instance.Background.GetComponent<TweenScale>();
        scale.from = new Vector3(1.1f, 1.1f, 1.1f);
        scale.to = new Vector3(1.1f * ratio, 1.1f * ratio, 1.1f * ratio);
        scale.duration = .4f;
        scale.delay = 0f;
        scale.animationCurve = scaleSCurrentChecker.animationCurve;
        scale.enabled = true;
        scale.ResetToBeginning();
    }

    #region Tutorial

    /// <summary>
    /// Runs the tutorial step for stage index i, 0 through 12; any other index only yields once.
    /// Steps 10 and 11 can also solve part of the board or grant items, and both award their items
    /// only once per save.
    /// </summary>
    IEnumerator Tutorial(int i) {
        // Stage 0 adds a fresh fading TweenAlpha to each of three pieces found by scene path and
        // raises each from 150 units below, staggered. It then shows the text and starts a looping
        // touch hint lowered by 1000 on iPad and 500 on iPhone4 to suit shorter screens.
        if (i == 0) {
            TweenAlpha tween, tween2, tween3;
            GameObject g1 = GameObject.Find("PiecePanel/a/1");
            GameObject g2 = GameObject.Find("PiecePanel/a/2");
            GameObject g3 = GameObject.Find("PiecePanel/a/3");
            int wildcard = 0;

            if (deviceType == DeviceResolution.iPad) wildcard = -1000;
            else if (deviceType == DeviceResolution.iPhone4) wildcard = -500;

            tween = g1.AddComponent<TweenAlpha>();
            tween.from = 0;
            tween.to = 1;
            tween.delay = 0.35f;
            tween.duration = .85f;
            tween.enabled = false;
            tween2 = g2.AddComponent<TweenAlpha>();
            tween2.from = 0;
            tween2.to = 1;
            tween2.delay = 0.85f;
            tween2.duration = .85f;
            tween2.enabled = false;
            tween3 = g3.AddComponent<TweenAlpha>();
            tween3.from = 0;
            tween3.to = 1;
            tween3.delay = 1.35f;
            tween3.duration = .85f;
            tween3.enabled = false;

            TweenPosition tweenPos1, tweenPos2, tweenPos3;
            tweenPos1 = g1.GetComponent<TweenPosition>();
            tweenPos1.from = new Vector3(g1.transform.localPosition.x, g1.transform.localPosition.y - 150,
                g1.transform.localPosition.z);
            tweenPos1.to = g1.transform.localPosition;
            tweenPos1.delay = 0.35f;
            tweenPos1.duration = .65f;
            tweenPos1.enabled = true;
            tweenPos1.ResetToBeginning();
            tweenPos1.PlayForward();

            tweenPos2 = g2.GetComponent<TweenPosition>();
            tweenPos2.from = new Vector3(g2.transform.localPosition.x, g2.transform.localPosition.y - 150,
                g2.transform.localPosition.z);
            tweenPos2.to = g2.transform.localPosition;
            tweenPos2.delay = 0.75f;
            tweenPos2.duration = .65f;
            tweenPos2.enabled = true;
            tweenPos2.ResetToBeginning();
            tweenPos2.PlayForward();

            tweenPos3 = g3.GetComponent<TweenPosition>();
            tweenPos3.from = new Vector3(g3.transform.localPosition.x, g3.transform.localPosition.y - 150,
                g3.transform.localPosition.z);
            tweenPos3.to = g3.transform.localPosition;
            tweenPos3.delay = 1.15f;
            tweenPos3.duration = .65f;
            tweenPos3.enabled = true;
            tweenPos3.ResetToBeginning();
            tweenPos3.PlayForward();

            tween.enabled = true;
            tween2.enabled = true;
            tween3.enabled = true;
            yield return new WaitForSeconds(0.7f);

            TutorialPanelText.enabled = true;
            TutorialPanelText.ResetToBeginning();
            TutorialPanelText.PlayForward();

            // Moving the currency icon to 10000, 10000 puts it off-screen for steps whose text has
            // no icon; steps 5, 6 and 8 place it in the blank gap in their label.
            Instance.TutorialCurrency.transform.localPosition = new Vector3(10000,
                10000, 0);
            TutorialLabel.transform.localPosition = new Vector3(0, 5750, 0);
            TutorialLabel.text = "Connect the shapes";
            yield return new WaitForSeconds(0.3f);
            if (!TutorialPanel.activeSelf)
                TutorialPanel.SetActive(true);
            TutorialPanel.GetComponent<UIPanel>().alpha = 1f;
            TutorialTouchPos.from = new Vector3(750, 2560, 0);
            TutorialTouchPos.from += new Vector3(0, wildcard, 0);
            TutorialTouchPos.to = new Vector3(750, -4970, 0);
            TutorialTouchPos.to += new Vector3(0, wildcard, 0);
            TutorialTouchPos.style = UITweener.Style.Loop;
            TutorialTouchPos.delay = 0.5f;
            TutorialTouchPos.duration = 2f;
            TutorialTouchPos.enabled = true;
            TutorialTouchPos.ResetToBeginning();
            TutorialTouchPos.PlayForward();
            TutorialTouchAlpha.enabled = true;
            TutorialTouchAlpha.PlayForward();
            TutorialTouchAlpha.ResetToBeginning();
            TutorialTouchAlpha.PlayForward();
        }

        else if (i == 1) {
            TutorialPanelText.enabled = true;
            TutorialPanelText.PlayForward();
            TutorialPanelText.ResetToBeginning();
            TutorialPanelText.PlayForward();

            Instance.TutorialCurrency.transform.localPosition = new Vector3(10000,
                10000, 0);

            TutorialLabel.transform.localPosition = new Vector3(0, 4500, 0);
            TutorialLabel.text = "Earn up to 3 [ffb628]stars [-]each stage";
        }

        else if (i == 2) {
            TutorialPanelText.enabled = true;
            TutorialPanelText.PlayForward();
            TutorialPanelText.ResetToBeginning();
            TutorialPanelText.PlayForward();

            Instance.TutorialCurrency.transform.localPosition = new Vector3(10000,
                10000, 0);

            TutorialLabel.transform.localPosition = new Vector3(0, 4500, 0);
            TutorialLabel.text = "[ffb628]First star [-]is earned by completing a stage";
        }

        else if (i == 3) {
            TutorialPanelText.enabled = true;
            TutorialPanelText.PlayForward();
            TutorialPanelText.ResetToBeginning();
            TutorialPanelText.PlayForward();

            TimePos.enabled = true;
            TimePos.ResetToBeginning();
            TimePos.PlayForward();

            TimeScale.enabled = true;
            TimeScale.ResetToBeginning();
            TimeScale.PlayForward();

            Instance.TutorialCurrency.transform.localPosition = new Vector3(10000,
                10000, 0);

            TutorialLabel.transform.localPosition = new Vector3(0, 4850, 0);
            TutorialLabel.text = "[ffb628]Second star [-]is earned by completing the stage before the time run out";
        }

        else if (i == 4) {
            TutorialPanelText.enabled = true;
            TutorialPanelText.PlayForward();
            TutorialPanelText.ResetToBeginning();
            TutorialPanelText.PlayForward();

            MovesPos.enabled = true;
            MovesPos.ResetToBeginning();
            MovesPos.PlayForward();

            MovesScale.enabled = true;
            MovesScale.ResetToBeginning();
            MovesScale.PlayForward();

            Instance.TutorialCurrency.transform.localPosition = new Vector3(10000,
                10000, 0);

            TutorialLabel.transform.localPosition = new Vector3(0, 5600, 0);
            TutorialLabel.text =
                "[ffb628]Third star [-]is earned by completing the stage without exceeding number of moves provided";
        }

        else if (i == 5) {
            TutorialPanelText.enabled = true;
            TutorialPanelText.PlayForward();
            TutorialPanelText.ResetToBeginning();
            TutorialPanelText.PlayForward();

            Instance.TutorialCurrency.transform.localPosition = new Vector3(2107,
                5970, 0);
            TutorialLabel.transform.localPosition = new Vector3(0, 6200, 0);
            TutorialLabel.text = "Stars are converted into     [ffb628]points";
        }

        else if (i == 6) {
            TutorialPanelText.enabled = true;
            TutorialPanelText.PlayForward();
            TutorialPanelText.ResetToBeginning();
            TutorialPanelText.PlayForward();

            Instance.TutorialCurrency.transform.localPosition = new Vector3(2348,
                5764, 0);
            TutorialLabel.transform.localPosition = new Vector3(0, 6000, 0);
            TutorialLabel.text = "[ffb628]Point doubler [-]give double     [ffb628]points[-] earned from the stars.";
        }

        else if (i == 7) {
            TutorialPanelText.enabled = true;
            TutorialPanelText.PlayForward();
            TutorialPanelText.ResetToBeginning();
            TutorialPanelText.PlayForward();
            Instance.TutorialCurrency.transform.localPosition = new Vector3(10000,
                10000, 0);

            TutorialLabel.transform.localPosition = new Vector3(0, 5800, 0);
            TutorialLabel.text = "Having [ffb628]Point doubler [-]at earlier stage will give huge advantage.";
        }

        else if (i == 8) {
            TutorialPanelText.enabled = true;
            TutorialPanelText.PlayForward();
            TutorialPanelText.ResetToBeginning();
            TutorialPanelText.PlayForward();

            Instance.TutorialCurrency.transform.localPosition = new Vector3(-4073,
                5780, 0);
            TutorialLabel.transform.localPosition = new Vector3(0, 6000, 0);
            TutorialLabel.text = "     [ffb628]points [-]can be exchanged for [ffb628]power ups";
        }

        else if (i == 9) {
            TutorialPanelText.enabled = true;
            TutorialPanelText.PlayForward();
            TutorialPanelText.ResetToBeginning();
            TutorialPanelText.PlayForward();

            Instance.TutorialCurrency.transform.localPosition = new Vector3(10000,
                10000, 0);

            TutorialLabel.transform.localPosition = new Vector3(0, 6200, 0);
            TutorialLabel.text = "There are several [ffb628]power ups [-]available on [ffb628]Linken";
        }

        else if (i == 10) {
            TutorialPanelText.enabled = true;
            TutorialPanelText.PlayForward();
            TutorialPanelText.ResetToBeginning();
            TutorialPanelText.PlayForward();

            Instance.TutorialCurrency.transform.localPosition = new Vector3(10000,
                10000, 0);

            TutorialLabel.transform.localPosition = new Vector3(0, 5600, 0);
            TutorialLabel.text =
                "Upon taking wrong path, [ffb628]traceback [-]returns number of moves spent on a color";
            // Stage 10 sets the move limit to 5. ClearedStage values below 4 count as not yet
            // cleared, since expand scores 4, 6 and 7 as one, two and three points. Only then are
            // four moves marked as spent and the board partly solved.
            GameStageController.Instance.stageMoves = 5;
            if (GameData.Instance.data.ClearedStage[10] < 4) {
                MovesPos.enabled = true;
                MovesPos.ResetToBeginning();
                MovesPos.PlayForward();

                MovesScale.enabled = true;
                MovesScale.ResetToBeginning();
                MovesScale.PlayForward();

                GameStageController.Instance.currentStageMoves += 4;

                if (!TutorialPanel.activeSelf)
                    TutorialPanel.SetActive(true);
                TutorialPanel.GetComponent<UIPanel>().alpha = 1f;
                TutorialTouchPos.transform.position = trackback.transform.position;
                TutorialTouchPos.style = UITweener.Style.Loop;
                TutorialTouchPos.delay = 0.5f;
                TutorialTouchPos.duration = 2f;
                TutorialTouchPos.from = TutorialTouchPos.transform.localPosition + new Vector3(600, -500, 0);
                TutorialTouchPos.to = new Vector3(702, -3081, 0);
                int wildcard = 0;

                if (deviceType == DeviceResolution.iPad)
                    wildcard = -1000;
                else if (deviceType == DeviceResolution.iPhone4)
                    wildcard = -500;

                TutorialTouchPos.to += new Vector3(0, wildcard, 0);

                TutorialTouchPos.delay = 0.5f;
                TutorialTouchPos.duration = 2f;
                TutorialTouchPos.enabled = true;
                TutorialTouchPos.ResetToBeginning();
                TutorialTouchPos.PlayForward();

                TutorialTouchAlpha.enabled = true;
                TutorialTouchAlpha.PlayForward();
                TutorialTouchAlpha.ResetToBeginning();
                TutorialTouchAlpha.PlayForward();
                for (int j = 0; j < 2; j++) {
                    // Takes two consecutive groups of three pieces, j = 0 giving pieces 0 to 2 and
                    // j = 1 pieces 3 to 5, and links each group with the first piece's target
                    // colour.
                    piece = GameStageController.Instance.piecearray.Skip((j) * 3).Take(3).ToList();
                    chk = new List<UISprite>();

                    // POWERUP holds while the links animate, and IN_GAME is set again once each
                    // group is done.
                    Instance.gameState = GameState.POWERUP;
                    for (int n = 0; n < piece.Count; n++) {
                        GameStageController.Instance.solution.Add(piece[n].name);
                        GameStageController.Instance.colorsolution.Add(piece[0].targetcolor);
                        piece[n].current++;
                        piece[n].currentcolor.Add(piece[0].targetcolor);
                        piece[n].isFinished = true;
                        GameObject temp = SelvilinPoolManager.Spawn(GameStageController.Instance.Checker, Vector3.zero,
                            Quaternion.identity);

                        if (Instance.gameMode == GameMode.Classic) {
                            temp.transform.parent = Instance.SubCheckerPanel;
                        }
                        else {
                            // Outside Classic, the parity of ArcadeGenerator.total picks the
                            // checker panel: even uses SubCheckerPanel2, odd SubCheckerPanel.
                            if (ArcadeGenerator.Instance.total % 2 == 0) {
                                temp.transform.parent = Instance.SubCheckerPanel2;
                            }
                            else {
                                temp.transform.parent = Instance.SubCheckerPanel;
                            }
                        }

                        temp.transform.localScale = Vector3.one;
                        temp.transform.position = piece[n].transform.position;
                        // Names run checker1 to checker6: (j * 3) + n + 1 for j 0 to 1 and n 0 to
                        // 2.
                        temp.name = "checker" + ((j * 3) + n + 1);
                        temp.GetComponent<CheckerStatus>().color = piece[0].targetcolor;
                        temp.GetComponent<CheckerStatus>().from = piece[n].transform;
                        piece[n].checker.Add(temp.transform);
                        // The last piece of a group has no outgoing link, so it gets no target or
                        // collider and no entry in chk, leaving two link sprites per group for
                        // StartAnimate to grow.
                        if (n < piece.Count - 1) {
                            temp.GetComponent<CheckerStatus>().to = piece[n + 1].transform;
                            temp.GetComponent<BoxCollider>().size = new Vector3(106, 16, 10);
                            temp.GetComponent<BoxCollider>().center = new Vector3(153, 0, 0);
                            temp.GetComponent<BoxCollider>().enabled = true;
                            chk.Add(temp.GetComponent<UISprite>());
                        }
                    }

                    // Yielding on StartCoroutine waits until this group's links have finished
                    // animating.
                    yield return StartCoroutine("StartAnimate");

                    // Three trackback items are granted with a +1 popup each, 0.2 s apart; the
                    // saved isBonusA flag keeps this from repeating.
                    if (GameData.Instance.data.isBonusA == 0) {
                        GameData.Instance.data.trackback++;
                        GameObject g = Instantiate(Instance.PlusOne, trackback.transform.position, Quaternion.identity) as GameObject;
                        Destroy(g, 1);
                        UpdateItemText();
                        yield return new WaitForSeconds(0.2f);
                        GameData.Instance.data.trackback++;
                        g = Instantiate(Instance.PlusOne, trackback.transform.position, Quaternion.identity) as GameObject;
                        Destroy(g, 1);
                        UpdateItemText();
                        yield return new WaitForSeconds(0.2f);
                        GameData.Instance.data.trackback++;
                        g = Instantiate(Instance.PlusOne, trackback.transform.position, Quaternion.identity) as GameObject;
                        Destroy(g, 1f);
                        UpdateItemText();
                        GameData.Instance.data.isBonusA = 1;
                        GameData.Instance.Save();
                    }

                    Instance.gameState = GameState.IN_GAME;
                    trackback.OneTimePass = true;
                }
            }
        }

        else if (i == 11) {
            TutorialPanelText.enabled = true;
            TutorialPanelText.PlayForward();
            TutorialPanelText.ResetToBeginning();
            TutorialPanelText.PlayForward();

            Instance.TutorialCurrency.transform.localPosition = new Vector3(10000,
                10000, 0);
            TutorialLabel.transform.localPosition = new Vector3(0, 6200, 0);
            TutorialLabel.text = "[ffb628]Solution [-]will connect a color to completion";

            // Stage 11 points the touch hint at the solution button while stage 11 is not yet
            // cleared, grants three colour solutions once per save through isBonusB, and marks the
            // solution item's one-time pass.
            if (GameData.Instance.data.ClearedStage[11] < 4) {
                if (!TutorialPanel.activeSelf)
                    TutorialPanel.SetActive(true);
                TutorialPanel.GetComponent<UIPanel>().alpha = 1f;
                TutorialTouchPos.transform.position = itemColorSolution.transform.position;
                TutorialTouchPos.from = TutorialTouchPos.transform.localPosition + new Vector3(600, -500, 0);
                TutorialTouchPos.style = UITweener.Style.Loop;
                TutorialTouchPos.delay = 0.5f;
                TutorialTouchPos.duration = 2f;
                TutorialTouchPos.to = new Vector3(-2884, -5075, 0);
                int wildcard = 0;

                if (deviceType == DeviceResolution.iPad)
                    wildcard = -1000;
                else if (deviceType == DeviceResolution.iPhone4)
                    wildcard = -500;

                TutorialTouchPos.to += new Vector3(0, wildcard, 0);
                TutorialTouchPos.enabled = true;
                TutorialTouchPos.ResetToBeginning();
                TutorialTouchPos.PlayForward();

                TutorialTouchAlpha.enabled = true;
                TutorialTouchAlpha.PlayForward();
                TutorialTouchAlpha.ResetToBeginning();
                TutorialTouchAlpha.PlayForward();

                if (GameData.Instance.data.isBonusB == 0) {
                    yield return new WaitForSeconds(0.5f);
                    GameData.Instance.data.colorSolution++;
                    GameObject g = Instantiate(Instance.PlusOne, itemColorSolution.transform.position, Quaternion.identity) as GameObject;
                    Destroy(g, 1);
                    UpdateItemText();
                    yield return new WaitForSeconds(0.2f);
                    GameData.Instance.data.colorSolution++;
                    g = Instantiate(Instance.PlusOne, itemColorSolution.transform.position, Quaternion.identity) as GameObject;
                    Destroy(g, 1);
                    UpdateItemText();
                    yield return new WaitForSeconds(0.2f);
                    GameData.Instance.data.colorSolution++;
                    g = Instantiate(Instance.PlusOne, itemColorSolution.transform.position, Quaternion.identity) as GameObject;
                    Destroy(g, 1);
                    UpdateItemText();
                    GameData.Instance.data.isBonusB = 1;
                    GameData.Instance.Save();
                }

                itemColorSolution.OneTimePass = true;
            }
        }

        else if (i == 12) {
            TutorialPanelText.enabled = true;
            TutorialPanelText.PlayForward();
            TutorialPanelText.ResetToBeginning();
            TutorialPanelText.PlayForward();

            Instance.TutorialCurrency.transform.localPosition = new Vector3(10000,
                10000, 0);
            TutorialLabel.transform.localPosition = new Vector3(0, 6200, 0);
            TutorialLabel.text = "You are good to go. Enjoy [ffb628]Linken";
        }

        yield return null;
    }

    /// <summary>
    /// Loops forever through three 0.5 s drag legs of the touch hint, lowered for shorter screens;
    /// it has to be stopped by name, as delayexpand does.
    /// </summary>
    public IEnumerator tutorialloop() {
        int wildcard = 0;
        if (deviceType == DeviceResolution.iPad) wildcard = -1000;
        else if (deviceType == DeviceResolution.iPhone4) wildcard = -500;
        while (true) {
            yield return new WaitForSeconds(.3f);
            TutorialTouchPos.from = TutorialTouchPos.transform.localPosition;
            TutorialTouchPos.style = UITweener.Style.Once;
            TutorialTouchPos.duration = 0.5f;
            TutorialTouchPos.delay = 0f;
            TutorialTouchPos.from = new Vector3(-2984, -3150, 0);
            TutorialTouchPos.from += new Vector3(0, wildcard, 0);
            TutorialTouchPos.to = new Vector3(704, -3150, 0);
            TutorialTouchPos.to += new Vector3(0, wildcard, 0);
            TutorialTouchPos.enabled = true;
            TutorialTouchPos.ResetToBeginning();

            TutorialTouchPos.PlayForward();

            yield return new WaitForSeconds(.6f);
            TutorialTouchPos.from = TutorialTouchPos.transform.localPosition;
            TutorialTouchPos.style = UITweener.Style.Once;
            TutorialTouchPos.duration = 0.5f;
            TutorialTouchPos.delay = 0f;
            TutorialTouchPos.from = new Vector3(704, -3150, 0);
            TutorialTouchPos.from += new Vector3(0, wildcard, 0);
            TutorialTouchPos.to = new Vector3(704, 754, 0);
            TutorialTouchPos.to += new Vector3(0, wildcard, 0);
            TutorialTouchPos.enabled = true;
            TutorialTouchPos.ResetToBeginning();

            TutorialTouchPos.PlayForward();

            yield return new WaitForSeconds(.6f);
            TutorialTouchPos.from = TutorialTouchPos.transform.localPosition;
            TutorialTouchPos.style = UITweener.Style.Once;
            TutorialTouchPos.duration = 0.5f;
            TutorialTouchPos.delay = 0f;
            TutorialTouchPos.from = new Vector3(704, 754, 0);
            TutorialTouchPos.from += new Vector3(0, wildcard, 0);
            TutorialTouchPos.to = new Vector3(4441, -3090, 0);
            TutorialTouchPos.to += new Vector3(0, wildcard, 0);
            TutorialTouchPos.enabled = true;
            TutorialTouchPos.ResetToBeginning();

            TutorialTouchPos.PlayForward();
            yield return new WaitForSeconds(.7f);
        }
    }

    /// <summary>
    /// Second looping drag hint with its own three legs, also stopped by name in delayexpand.
    /// </summary>
    public IEnumerator tutorialloop2() {
        int wildcard = 0;
        if (deviceType == DeviceResolution.iPad) wildcard = -1000;
        else if (deviceType == DeviceResolution.iPhone4) wildcard = -500;
        while (true) {
            yield return new WaitForSeconds(.3f);
            TutorialTouchPos.from = TutorialTouchPos.transform.localPosition;
            TutorialTouchPos.style = UITweener.Style.Once;
            TutorialTouchPos.duration = 0.5f;
            TutorialTouchPos.delay = 0f;
            TutorialTouchPos.from = new Vector3(-2990, 2361, 0);
            TutorialTouchPos.from += new Vector3(0, wildcard, 0);
            TutorialTouchPos.to = new Vector3(-2990, -1292, 0);
            TutorialTouchPos.to += new Vector3(0, wildcard, 0);
            TutorialTouchPos.enabled = true;
            TutorialTouchPos.ResetToBeginning();

            TutorialTouchPos.PlayForward();

            yield return new WaitForSeconds(.6f);
            TutorialTouchPos.from = TutorialTouchPos.transform.localPosition;
            TutorialTouchPos.style = UITweener.Style.Once;
            TutorialTouchPos.duration = 0.5f;
            TutorialTouchPos.delay = 0f;
            TutorialTouchPos.from = new Vector3(-2990, -1292, 0);
            TutorialTouchPos.from += new Vector3(0, wildcard, 0);
            TutorialTouchPos.to = new Vector3(+735, -5018, 0);
            TutorialTouchPos.to += new Vector3(0, wildcard, 0);
            TutorialTouchPos.enabled = true;
            TutorialTouchPos.ResetToBeginning();

            TutorialTouchPos.PlayForward();

            yield return new WaitForSeconds(.6f);
            TutorialTouchPos.from = TutorialTouchPos.transform.localPosition;
            TutorialTouchPos.style = UITweener.Style.Once;
            TutorialTouchPos.duration = 0.5f;
            TutorialTouchPos.delay = 0f;
            TutorialTouchPos.from = new Vector3(+735, -5018, 0);
            TutorialTouchPos.from += new Vector3(0, wildcard, 0);
            TutorialTouchPos.to = new Vector3(+4515, -5018, 0);
            TutorialTouchPos.to += new Vector3(0, wildcard, 0);
            TutorialTouchPos.enabled = true;
            TutorialTouchPos.ResetToBeginning();
            TutorialTouchPos.PlayForward();
            yield return new WaitForSeconds(.7f);
        }
    }

    /// <summary>
    /// Grows each link sprite in chk from 0 toward 316 px, snapping it to full once past 80 percent
    /// (253 px). Each link takes speed + xFactor seconds; xFactor drops by 0.025 per link down to
    /// zero, so the times run 0.3, 0.275, 0.25 s. After link i, piece i + 1 is marked finished.
    /// Then the colour is set to green and the win check runs, so piece must hold at least one more
    /// entry than chk.
    /// </summary>
    private IEnumerator StartAnimate() {
        yield return new WaitForSeconds(0.1f);
        float speed = 0.2f;
        float xFactor = 0.1f;
        piece[0].order++;
        piece[0].isFinished = true;
        for (int i = 0; i < chk.Count; i++) {
            float t = 0;
            while (t < 1) {
                float newA = Mathf.Lerp(0, 316, t);
                chk[i].width = Mathf.CeilToInt(newA);
                if ((float) chk[i].width / 316f > 0.8) {
                    t = 1;
                }

                yield return null;
                t += Time.deltaTime / (speed + xFactor);
            }

            xFactor = Mathf.Max(0, (xFactor - 0.025f));
            chk[i].width = 316;
            piece[i + 1].isFinished = true;
            piece[i + 1].order++;
        }

        GameStageController.Instance.currentcolor = "green";
        yield return null;
        GameStageController.Instance.WinLoseCondition();
    }

    #endregion

    /// <summary>
    /// Closes the transition pieces over the board: white pairs start at 0.2 s, grey at 0.35 s and
    /// black at 0.5 s, each taking 0.5 s. Black1Rot is forced to restart, and its finish drives
    /// delayexpand.
    /// </summary>
    public void NextStageAnimation() {
        BlackPanel.widgetsAreStatic = false;
        White1Rot.delay = White1Pos.delay = White2Rot.delay = White2Pos.delay = 0.2f;
        White1Rot.duration = White1Pos.duration = White2Rot.duration = White2Pos.duration = 0.5f;
        White1Rot.enabled = White2Rot.enabled = White1Pos.enabled = White2Pos.enabled = true;
        White1Rot.PlayForward();
        White2Rot.PlayForward();
        White1Pos.PlayForward();
        White2Pos.PlayForward();

        Grey1Rot.delay = Grey1Pos.delay = Grey2Rot.delay = Grey2Pos.delay = 0.35f;
        Grey1Rot.duration = Grey1Pos.duration = Grey2Rot.duration = Grey2Pos.duration = 0.5f;
        Grey1Rot.enabled = Grey2Rot.enabled = Grey1Pos.enabled = Grey2Pos.enabled = true;
        Grey1Rot.PlayForward();
        Grey2Rot.PlayForward();
        Grey1Pos.PlayForward();
        Grey2Pos.PlayForward();

        Black1Rot.delay = Black1Pos.delay = Black2Rot.delay = Black2Pos.delay = 0.5f;
        Black1Rot.duration = Black1Pos.duration = Black2Rot.duration = Black2Pos.duration = 0.5f;
        Black1Rot.enabled = Black2Rot.enabled = Black1Pos.enabled = Black2Pos.enabled = true;
        Black1Rot.PlayForward();
        Black1Rot.ResetToBeginning();
        Black1Rot.PlayForward();
        Black2Rot.PlayForward();
        Black1Pos.PlayForward();
        Black2Pos.PlayForward();
        // NGUI fires onFinished in both directions, so the delegate is kept in a and removed in
        // delayexpand or expand; otherwise the reverse play would run delayexpand again.
        a = new EventDelegate(this, "delayexpand");
        Black1Rot.onFinished.Add(a);
    }

    /// <summary>
    /// Runs when the transition has closed: it resets the score panel and sale icon, hides the
    /// tutorial and stops both hint loops by name. Finishing the game without a retry shows the
    /// thank-you screen, reopens the pieces and clears the board; everything else goes through
    /// expand.
    /// </summary>
    private void delayexpand() {
        ScorePanel.Reset();
        SaleIcon.ResetToBeginning();
        TutorialPanel.SetActive(false);
        StopCoroutine("tutorialloop");
        StopCoroutine("tutorialloop2");
        TutorialPanelText.GetComponent<UIWidget>().alpha = 0f;
        if (isCompletingGame && !isRetrying) {
            ThankYou.SetActive(true);
            Black1Rot.RemoveOnFinished(a);
            White1Rot.delay = White1Pos.delay = White2Rot.delay = White2Pos.delay = 0.3f;
            White1Rot.duration = White1Pos.duration = White2Rot.duration = White2Pos.duration = 0.5f;
            White1Rot.enabled = White2Rot.enabled = White1Pos.enabled = White2Pos.enabled = true;
            White1Rot.PlayReverse();
            White2Rot.PlayReverse();
            White1Pos.PlayReverse();
            White2Pos.PlayReverse();

            Grey1Rot.delay = Grey1Pos.delay = Grey2Rot.delay = Grey2Pos.delay = 0.15f;
            Grey1Rot.duration = Grey1Pos.duration = Grey2Rot.duration = Grey2Pos.duration = 0.5f;
            Grey1Rot.enabled = Grey2Rot.enabled = Grey1Pos.enabled = Grey2Pos.enabled = true;
            Grey1Rot.PlayReverse();
            Grey2Rot.PlayReverse();
            Grey1Pos.PlayReverse();
            Grey2Pos.PlayReverse();

            Black1Rot.delay = Black1Pos.delay = Black2Rot.delay = Black2Pos.delay = 0f;
            Black1Rot.duration = Black1Pos.duration = Black2Rot.duration = Black2Pos.duration = 0.5f;
            Black1Rot.enabled = Black2Rot.enabled = Black1Pos.enabled = Black2Pos.enabled = true;
            Black1Rot.PlayReverse();
            Black2Rot.PlayReverse();
            Black1Pos.PlayReverse();
            Black2Pos.PlayReverse();
            Invoke("BlackPanelStatic", 1.7f);

            ClearBoard();
        }
        else {
            Invoke("expand", 0f);
        }
    }

    void black() {
    }

    /// <summary>
    /// Resets the board panels to scale one at their start position, lowered by 100 on iPad or 50
    /// on iPhone4 for stages below 13, and reopens the transition in reverse order: black at 0.15
    /// s, grey at 0.3 s, white at 0.45 s. It then either returns to the stage list, plays the
    /// set-cleared sequence, or loads the next stage.
    /// </summary>
    private void expand() {
        MovesPos.ResetToBeginning();
        MovesScale.ResetToBeginning();
        TimePos.ResetToBeginning();
        TimeScale.ResetToBeginning();

        PiecePanel.localScale = new Vector3(1, 1, 1);
        DummyLinePanel.localScale = new Vector3(1, 1, 1);
        CheckerPanel.localScale = new Vector3(1, 1, 1);

        PiecePanel.localPosition = new Vector3(750, +1050, 0);
        DummyLinePanel.localPosition = new Vector3(750, +1050, 0);
        CheckerPanel.localPosition = new Vector3(750, +1050, 0);
        if (GameStageController.Instance.stageNumber < 13) {
            int wildcard = 0;
            if (deviceType == DeviceResolution.iPad)
                wildcard = -100;
            else if (deviceType == DeviceResolution.iPhone4)
                wildcard = -50;
            PiecePanel.localPosition += new Vector3(0, wildcard, 0);
            DummyLinePanel.localPosition += new Vector3(0, wildcard, 0);
            CheckerPanel.localPosition += new Vector3(0, wildcard, 0);
        }

        Instance.Background.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        Black1Rot.RemoveOnFinished(a);
        White1Rot.delay = White1Pos.delay = White2Rot.delay = White2Pos.delay = 0.45f;
        White1Rot.duration = White1Pos.duration = White2Rot.duration = White2Pos.duration = 0.5f;
        White1Rot.enabled = White2Rot.enabled = White1Pos.enabled = White2Pos.enabled = true;
        White1Rot.PlayReverse();
        White2Rot.PlayReverse();
        White1Pos.PlayReverse();
        White2Pos.PlayReverse();

        Grey1Rot.delay = Grey1Pos.delay = Grey2Rot.delay = Grey2Pos.delay = 0.3f;
        Grey1Rot.duration = Grey1Pos.duration = Grey2Rot.duration = Grey2Pos.duration = 0.5f;
        Grey1Rot.enabled = Grey2Rot.enabled = Grey1Pos.enabled = Grey2Pos.enabled = true;
        Grey1Rot.PlayReverse();
        Grey2Rot.PlayReverse();
        Grey1Pos.PlayReverse();
        Grey2Pos.PlayReverse();

        Black1Rot.delay = Black1Pos.delay = Black2Rot.delay = Black2Pos.delay = 0.15f;
        Black1Rot.duration = Black1Pos.duration = Black2Rot.duration = Black2Pos.duration = 0.5f;
        Black1Rot.enabled = Black2Rot.enabled = Black1Pos.enabled = Black2Pos.enabled = true;
        Black1Rot.PlayReverse();
        Black2Rot.PlayReverse();
        Black1Pos.PlayReverse();
        Black2Pos.PlayReverse();
        Invoke("BlackPanelStatic", 1.7f);

        if (Instance.isQuitting) {
            ClearBoard();

            CurrentPanel.SetActive(true);
            CurrentPanelLine.SetActive(true);
            CurrentBack.collider.enabled = true;
            CurrentNav.SetActive(true);
            CurrentNote.SetActive(true);
            CurrentStageListContainer.SetActive(true);

            CurrentPanel.GetComponent<TweenPosition>().ResetToBeginning();
            CurrentPanel.GetComponent<StageListAnimation>().Line.ResetToBeginning();
            CurrentPanel.GetComponent<StageListAnimation>().Line2.ResetToBeginning();
            CurrentPanel.GetComponent<StageListAnimation>().Line.gameObject.SetActive(false);
            CurrentPanel.GetComponent<StageListAnimation>().Line2.gameObject.SetActive(false);
            CurrentPanel.GetComponent<StageListAnimation>().Back.ResetToBeginning();
            CurrentPanel.GetComponent<StageListAnimation>().Back.gameObject.SetActive(false);

            CurrentPanel.GetComponent<StageListAnimation>().StartAnimation();

            // Set index from the stage number by integer division; stageNumber 45 with 40 stages
            // per set gives set 1.
            int c = Mathf.FloorToInt(GameStageController.Instance.stageNumber /
                                     GameStageController.Instance.StagePerSets);

            int[] arr = GameData.Instance.data.ClearedStage
                .Skip(c * GameStageController.Instance.StagePerSets).Take(GameStageController.Instance.StagePerSets)
                .ToArray();
            var countt = arr.Count(x => x >= 4);

            float xx = 0;

            // Points per stage: 4 counts one, 6 two and 7 three, and 120 is forty stages at three
            // each. Twenty stages at 7 and ten at 4 give 70 / 120, about 0.583.
            for (int i = 0; i < arr.Length; i++) {
                if (arr[i] == 4) {
                    xx += 1;
                }
                else if (arr[i] == 6) {
                    xx += 2;
                }
                else if (arr[i] == 7) {
                    xx += 3;
                }
            }

            ProgressList[c].value = xx / 120f;
        }
        else if ((GameStageController.Instance.stageNumber % GameStageController.Instance.StagePerSets == 0 ||
                  Instance.SpecialPass)
                 & !Instance.isRetrying) {
            // A set boundary or a SpecialPass, outside a retry, plays the set-cleared sequence
            // instead of loading a stage.
            ClearedStageAnimation();
        }
        else {
            ClearBoard();
            // The camera fit is delayed 0.55 s by name and picks the arcade or the
            // stage-controller sizing from createMode.
            GameStageController.Instance.LoadStage(1);
            if (ArcadeGenerator.Instance.createMode) {
                Invoke("tweenCamArcade", 0.55f);
            }
            else {
                Invoke("tweenCam", 0.55f);
            }
        }
    }

    /// <summary>
    /// Invoked 1.7 s after the pieces start reopening, restoring full alpha on the black panel.
    /// </summary>
    private void BlackPanelStatic() {
        Instance.BlackPanel.alpha = 1;
    }

    public void ClearBoard0() {
        ClearBoard(0);
    }

    public void ClearBoard1() {
        ClearBoard(1);
    }

    /// <summary>
    /// Even jj clears the "2" family of sub panels and odd jj the primary family. Children are
    /// walked from last to first because reparenting or despawning removes them from the list,
    /// which would make a forward index skip entries.
    /// </summary>
    public void ClearBoard(int jj = 1) {
        Transform myPanel;
        if (jj % 2 == 0)
            myPanel = Instance.SubPiecePanel2;
        else
            myPanel = Instance.SubPiecePanel;

        for (int i = myPanel.childCount - 1; i >= 0; i--) {
            GameObject go = myPanel.GetChild(i).gameObject;
            if (go.activeSelf) {
                GamePieceController p = go.GetComponent<GamePieceController>();
                // Pieces are reset, renamed back to the template name, moved under PiecePanel at
                // scale 100 and returned to the pool.
                if (p) {
                    p.Reset();
                    go.name = "GamePieceTemplate";
                    go.transform.parent = PiecePanel;
                    go.transform.localScale = new Vector3(100, 100, 100);

                    SelvilinPoolManager.Despawn(go);
                }
            }
        }


        if (jj % 2 == 0)
            myPanel = Instance.SubDummyLinePanel2;
        else
            myPanel = Instance.SubDummyLinePanel;

        for (int i = myPanel.childCount - 1; i >= 0; i--) {
            GameObject go = myPanel.GetChild(i).gameObject;
            if (go.activeSelf) {
                go.name = "DummyLine";
                SelvilinPoolManager.Despawn(go);
            }
        }

        if (jj % 2 == 0)
            myPanel = Instance.SubCheckerPanel2;
        else
            myPanel = Instance.SubCheckerPanel;

        for (int i = myPanel.childCount - 1; i >= 0; i--) {
            GameObject go = myPanel.GetChild(i).gameObject;
            // Checkers are reset whether or not they are active, but only active ones are renamed
            // and despawned.
            go.GetComponent<CheckerStatus>().Reset();
            if (go.activeSelf) {
                go.name = "Checker";

                SelvilinPoolManager.Despawn(go);
            }
        }
    }

    /// <summary>
    /// Brings the stage list back with its colliders off while the set symbol flips. Timings are
    /// measured from 0.8 + tweenpos.duration: with a 0.5 s panel tween the symbol shrinks at 1.3 s,
    /// the second symbol at 1.55 s, changePic and the rotation start at 1.8 s, and the note and nav
    /// fade in at 2.3 s.
    /// </summary>
    private void ClearedStageAnimation() {
        ClearBoard();

        CurrentPanel.SetActive(true);
        CurrentPanel.collider.enabled = false;
        CurrentPanel.transform.parent.parent.parent.collider.enabled = false;
        CurrentPanelLine.SetActive(true);
        CurrentNav.SetActive(true);
        CurrentNote.SetActive(true);
        CurrentBack.collider.enabled = true;
        CurrentPanelLine.transform.FindChild("Back").gameObject.SetActive(false);
        CurrentPanel.transform.FindChild("Line").gameObject.SetActive(false);
        CurrentPanel.transform.FindChild("Line2").gameObject.SetActive(false);
        TweenPosition tweenpos = CurrentPanel.GetComponent<TweenPosition>();
        tweenpos.delay = 0.8f;
        tweenpos.enabled = true;
        tweenpos.PlayReverse();
        tweenpos.ResetToBeginning();
        tweenpos.PlayReverse();

        CurrentSymbolScale.delay = 0.8f + tweenpos.duration;
        CurrentSymbolScale.from = new Vector3(1, 1, 1);
        CurrentSymbolScale.to = Vector3.zero;
        CurrentSymbolScale.duration = .75f;
        CurrentSymbolScale.enabled = true;
        CurrentSymbolScale.PlayReverse();
        CurrentSymbolScale.ResetToBeginning();
        CurrentSymbolScale.PlayReverse();

        if (!Instance.isQuitting) Invoke("changePic", 0.8f + tweenpos.duration + 0.5f);

        CurrentSymbolScale2.delay = 0.8f + tweenpos.duration + 0.25f;
        CurrentSymbolScale2.enabled = true;
        CurrentSymbolScale2.PlayReverse();
        CurrentSymbolScale2.ResetToBeginning();
        CurrentSymbolScale2.PlayReverse();

        TweenAlpha tweenAlpha = CurrentNote.GetComponent<TweenAlpha>();
        tweenAlpha.duration = .75f;
        tweenAlpha.delay = 0.8f + tweenpos.duration + 1;
        tweenAlpha.enabled = true;
        tweenAlpha.PlayForward();

        TweenAlpha tweenAlpha2 = CurrentNav.GetComponent<TweenAlpha>();
        tweenAlpha2.from = 0;
        tweenAlpha2.to = 1;
        tweenAlpha2.delay = 0.8f + tweenpos.duration + 1;
        tweenAlpha2.enabled = true;
        tweenAlpha2.ResetToBeginning();

        CurrentSymbolRot.delay = 0.8f + tweenpos.duration + 0.5f;
        CurrentSymbolRot.duration = .5f;
        CurrentSymbolRot.enabled = true;
        CurrentSymbolRot.PlayReverse();
        CurrentSymbolRot.ResetToBeginning();
        CurrentSymbolRot.PlayReverse();

        // Uses stageNumber - 1, so the last stage of a set stays in that set: stage 40 with 40 per
        // set gives set 0.
        int c = Mathf.FloorToInt((GameStageController.Instance.stageNumber - 1) / GameStageController.Instance.StagePerSets);

        int[] arr = GameData.Instance.data.ClearedStage.Skip(c * GameStageController.Instance.StagePerSets)
            .Take(GameStageController.Instance.StagePerSets).ToArray();
        var countt = arr.Count(x => x >= 4);

        float xx = 0;

        for (int i = 0; i < arr.Length; i++) {
            if (arr[i] == 4) {
                xx += 1;
            }
            else if (arr[i] == 6) {
                xx += 2;
            }
            else if (arr[i] == 7) {
                xx += 3;
            }
        }

        ProgressList[c].value = xx / 120f;
    }

    /// <summary>
    /// Set index + 2 is the 1-based number of the next set; if it is unlocked, both symbols turn
    /// white. Unless the last carousel item is already showing, NextSet runs after 1.75 s, with a
    /// flash and chapter notice first when SpecialPass is set; otherwise the colliders return after
    /// one second. SpecialPass is cleared either way.
    /// </summary>
    private void changePic() {
        if (GameData.Instance.data.UnlockedSet.Contains(
            Mathf.FloorToInt((GameStageController.Instance.stageNumber - 1) / GameStageController.Instance.StagePerSets) + 2)) {
            CurrentSymbol.spriteName = "set-selection-white";
            CurrentSymbolLabel.color = Color.black;
            CurrentSymbol2.spriteName = "set-selection-white";
            CurrentSymbolLabel2.color = Color.black;
        }

        CurrentWhiteScale.enabled = true;
        CurrentWhiteScale.ResetToBeginning();
        CurrentWhiteScale2.enabled = true;
        CurrentWhiteScale2.ResetToBeginning();
        CurrentWhiteAlpha.enabled = true;
        CurrentWhiteAlpha.ResetToBeginning();

        if (Mathf.FloorToInt((GameStageController.Instance.stageNumber - 1) / (GameStageController.Instance.StagePerSets)) + 1 < ScrollViewItem.Count) {
            if (Instance.SpecialPass) {
                ShowFlash();
                ShowNotification();
            }

            Invoke("NextSet", 0.5f + 1.25f);
        }
        else Invoke("enablecollider", 1);

        Instance.SpecialPass = false;
    }

    /// <summary>
    /// The centering on the next set starts at strength 5; the field is then raised to 12 for later
    /// centerings. If the next set's lock panel is still shown and the set is unlocked, its note
    /// appears, the lock fades, and disablelock removes it after 1.5 s.
    /// </summary>
    private void NextSet() {
        scrollView.enabled = true;
        if (GameData.Instance.data.UnlockedSet.Contains(
            Mathf.FloorToInt((GameStageController.Instance.stageNumber - 1) / GameStageController.Instance.StagePerSets) + 2)) {
            Transform nextSet =
                ScrollViewItem[Mathf.FloorToInt((GameStageController.Instance.stageNumber - 1) /
                                                GameStageController.Instance.StagePerSets) + 1];
            ScrollViewCenterer.springStrength = 5f;
            ScrollViewCenterer.CenterOn(nextSet);
            ScrollViewCenterer.springStrength = 12f;
        }

        Invoke("enablecollider", 1);
        if (createStage.LockPanel[
                    Mathf.FloorToInt((GameStageController.Instance.stageNumber - 1) / GameStageController.Instance.StagePerSets) + 1].activeSelf &&
            GameData.Instance.data.UnlockedSet.Contains(Mathf.FloorToInt((GameStageController.Instance.stageNumber - 1) /
                                                                         GameStageController.Instance.StagePerSets) + 2)) {
            createStage.Note[
                Mathf.FloorToInt((GameStageController.Instance.stageNumber - 1) / GameStageController.Instance.StagePerSets) + 1]
                .SetActive(true);
            createStage.Note[
                    Mathf.FloorToInt((GameStageController.Instance.stageNumber - 1) / GameStageController.Instance.StagePerSets) + 1]
                .GetComponent<TweenAlpha>().delay += .75f;
            createStage.LockPanel[
                    Mathf.FloorToInt((GameStageController.Instance.stageNumber - 1) / GameStageController.Instance.StagePerSets) + 1]
                .GetComponent<TweenAlpha>().enabled = true;
            createStage.LockPanel[
                    Mathf.FloorToInt((GameStageController.Instance.stageNumber - 1) /
                                     GameStageController.Instance.StagePerSets) + 1]
                .GetComponent<TweenAlpha>().ResetToBeginning();
            Invoke("disablelock", 1.5f);
        }
    }

    /// <summary>
    /// Ends the set-cleared sequence: panel and ancestor colliders come back and Escape acts as on
    /// the set selection screen.
    /// </summary>
    void enablecollider() {
        CurrentPanel.collider.enabled = true;
        CurrentPanel.transform.parent.parent.parent.collider.enabled = true;
        Instance.gameState = GameState.SET_SELECTION;
    }

    /// <summary>
    /// Same set index + 1 as NextSet, so it hides the lock panel that NextSet faded.
    /// </summary>
    void disablelock() {
        createStage.LockPanel[Mathf.FloorToInt(
                                   (GameStageController.Instance.stageNumber - 1) / GameStageController.Instance.StagePerSets) +
                               1].SetActive(false);
    }

    // use this for zen and classic
    public void tweenCam() {
        int heighttest = 0;
        if (deviceType == DeviceResolution.iPad || deviceType == DeviceResolution.iPhone4) {
            heighttest = 4;
        }
        else {
            heighttest = 5;
        }

        if (GameStageController.Instance.stageSize.x < heighttest && GameStageController.Instance.stageSize.y < heighttest &&
            deviceType != DeviceResolution.iPad) {
            float widthbase = GameStageController.Instance.stageSize.x < 3
                ? 990
                : GameStageController.Instance.stageSize.x * 330f;
            Instance.TweenPiecePanel(widthbase);
        }
        else if (GameStageController.Instance.stageSize.x > GameStageController.Instance.stageSize.y) {
            float widthbase = GameStageController.Instance.stageSize.x < 3
                ? 990
                : GameStageController.Instance.stageSize.x * 330f;
            Instance.TweenPiecePanel(widthbase);
        }
        else if (GameStageController.Instance.stageSize.x == GameStageController.Instance.stageSize.y &&
                 deviceType != DeviceResolution.iPad) {
            float widthbase = GameStageController.Instance.stageSize.x < 3
                ? 990
                : GameStageController.Instance.stageSize.x * 330f;
            Instance.TweenPiecePanel(widthbase);
        }
        else if (GameStageController.Instance.stageSize.x - GameStageController.Instance.stageSize.y == -1 &&
                 deviceType == DeviceResolution.iPhone5) {
            float widthbase = GameStageController.Instance.stageSize.x < 3
                ? 990
                : GameStageController.Instance.stageSize.x * 330f;
            Instance.TweenPiecePanel(widthbase);
        }
        else {
            float temp;
            if ((float) Screen.height / Screen.width > 1.7f) {
                temp = 1.2f;
            }
            else if ((float) Screen.height / Screen.width >= 1.6) {
                temp = 1.8f;
            }
            else if (deviceType == DeviceResolution.iPhone4) {
                temp = 2.8f;
            }
            else {
                temp = 4f + (GameStageController.Instance.stageSize.y - 4f);
            }


            float widthbase = (GameStageController.Instance.stageSize.y + temp) * 330f * 1125 / 2000;
            Instance.TweenPiecePanel(widthbase);
        }
    }

    /// <summary>
    /// Returns every Zen intro tween to its start so ZenAnimation can replay it.
    /// </summary>
    public void ZenAnimationReset() {
        for (int i = 0; i < ZenCircle.Length; i++) {
            ZenCircle[i].ResetToBeginning();
        }

        ZenTopLight.ResetToBeginning();
        ZenDiffLabelAlpha.ResetToBeginning();
        ZenTitle.ResetToBeginning();
        PlayZen.ResetToBeginning();
        StoreZen.ResetToBeginning();
    }

    /// <summary>
    /// Circles fade in 0.4 s apart, then the top light, and 0.45 s later the title. The purchase
    /// prompt appears only while Zen is not owned, followed by the store, difficulty label, play
    /// button and back button.
    /// </summary>
    IEnumerator ZenAnimation() {
        for (int i = 0; i < ZenCircle.Length; i++) {
            ZenCircle[i].PlayForward();
            yield return new WaitForSeconds(.4f);
        }

        ZenTopLight.PlayForward();
        yield return new WaitForSeconds(.45f);
        ZenTitle.PlayForward();

        if (GameData.Instance.data.zenMode == 0) {
            ZenPurchaseAlpha.PlayForward();
        }

        StoreZen.PlayForward();
        ZenDiffLabelAlpha.PlayForward();
        PlayZen.PlayForward();
        ShowBackButton(true);
    }

    /// <summary>
    /// lastZenDiff above -1 marks a session not yet reported. Engagement is logged in buckets of
    /// ten (30 plays gives "0021-0030") plus a one-off "0001-0001" for the first play, with no
    /// engagement event for other counts. Per-difficulty events follow, with the difficulty cast to
    /// its enum name and counts zero-padded. The session fields are then cleared and saved so the
    /// same session is not reported twice.
    /// </summary>
    public void reportZenAnalytic() {
        if (GameData.Instance.data.lastZenDiff > -1) {
            if (GameData.Instance.data.totalZenPlayed % 10 == 0 && GameData.Instance.data.totalZenPlayed > 0) {
                GA.API.Design.NewEvent("Zen:Engagement:" + (GameData.Instance.data.totalZenPlayed - 9).ToString("D4") + "-" +
                                       GameData.Instance.data.totalZenPlayed.ToString("D4"), 1f);
            }
            else if (GameData.Instance.data.totalZenPlayed == 1) {
                GA.API.Design.NewEvent("Zen:Engagement:0001-0001", 1f);
            }

            GA.API.Design.NewEvent("Zen:Item:Solution:" + (ArcadeGenerator.DifficultyType)GameData.Instance.data.lastZenDiff + ":" +
                                   GameData.Instance.data.lastZenSolutionUsage.ToString("D2"), 1f);

            GA.API.Design.NewEvent("Zen:Item:Skip:" + (ArcadeGenerator.DifficultyType)GameData.Instance.data.lastZenDiff + ":" +
                                   GameData.Instance.data.lastZenSkipUsage.ToString("D2"), 1f);

            GA.API.Design.NewEvent("Zen:Performance:StageCount:" + (ArcadeGenerator.DifficultyType)GameData.Instance.data.lastZenDiff +
                                   ":" + GameData.Instance.data.lastZenStageCleared.ToString("D4"), 1f);

            GameData.Instance.data.lastZenDiff = -1;
            GameData.Instance.data.lastZenStageCleared = 0;
            GameData.Instance.data.lastZenSkipUsage = 0;
            GameData.Instance.data.lastZenSolutionUsage = 0;
            GameData.Instance.Save();
        }
    }

    /// <summary>
    /// Global access point; it holds null before Awake and after OnApplicationQuit.
    /// </summary>
    public static GameObjectHelper Instance {
        get { return instance; }
    }

    /// <summary>
    /// Clearing the static reference drops the singleton when the app shuts down.
    /// </summary>
    public void OnApplicationQuit() {
        instance = null;
    }
}
