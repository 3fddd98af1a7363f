/*
 * Closes the achievement screen and animates the main menu back in. Taps count only in the
 * ACHIEVEMENT state. gameState goes to NONE during the animation, and coll restores MAINMENU and
 * the collider after 0.8 s.
 */
using UnityEngine;

public class HideAchievement : MonoBehaviour
{
    public TweenAlpha startShape;
    public TweenPosition startShapePosition;
    public TweenPosition LongBG;
    public TweenAlpha AchievementButton, CreditButton;
    public TweenPosition PlayPos, StorePos, ArcPos;
    public TweenAlpha PlayAlpha, StoreAlpha, RealStoreAlpha, ArcAlpha;
    public TweenPosition AchievementContainer;
    public TweenAlpha back;

    void Start()
    {

    }

    void Update()
    {

    }

    public void OnClick()
    {
        // Any other state leaves the tap ignored, including NONE while this animation is running.
        if (GameObjectHelper.Instance.gameState != GameState.ACHIEVEMENT)
            return;

        if (!GameObjectHelper.Instance.sound.mute) { GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.BackSound); }

        collider.enabled = false;



        LongBG.enabled = true;
        LongBG.delay = .3f;
        LongBG.duration = .8f;
        LongBG.PlayForward();



        // The arc, play and store groups are staggered at 0.3 s, 0.7 s and 1.1 s, each fading over
        // 0.5 s. Their positions get explicit from/to values and are rewound, so each slides the
        // same 200 units up every time.
        ArcAlpha.duration = PlayAlpha.duration = StoreAlpha.duration = .5f;

        ArcPos.delay = ArcAlpha.delay = .3f;
        ArcAlpha.enabled = true;
        ArcAlpha.PlayForward();
        ArcPos.enabled = true;
        ArcPos.from = new Vector3(0f, 300f, 0f);
        ArcPos.to = new Vector3(0f, 500f, 0f);
        ArcPos.ResetToBeginning();
        ArcPos.PlayForward();


        PlayPos.delay = PlayAlpha.delay = .7f;
        PlayAlpha.enabled = true;
        PlayAlpha.PlayForward();
        PlayPos.enabled = true;
        PlayPos.from = new Vector3(0f, -200f, 0f);
        PlayPos.to = Vector3.zero;
        PlayPos.ResetToBeginning();
        PlayPos.PlayForward();


        StorePos.delay = StoreAlpha.delay = 1.1f;
        StoreAlpha.enabled = true;
        StoreAlpha.PlayForward();
        StorePos.enabled = true;
        StorePos.from = new Vector3(0f, -700f, 0f);
        StorePos.to = new Vector3(0f, -500f, 0f);
        StorePos.ResetToBeginning();
        StorePos.PlayForward();




        AchievementContainer.enabled = true;
        AchievementContainer.delay = 0f;
        // Playing the container tween in reverse with no delay slides the achievement list back
        // toward its from position right away.
        AchievementContainer.PlayReverse();

        AchievementContainer.enabled = true;
        AchievementContainer.delay = 0f;
        AchievementContainer.PlayReverse();


        // These buttons get explicit 0 to 1 alpha values and are rewound, so they always fade in
        // from invisible after 0.7 s.
        AchievementButton.from = 0f;
        AchievementButton.to = 1f;
        AchievementButton.delay = .7f;
        AchievementButton.enabled = true;
        AchievementButton.ResetToBeginning();
        AchievementButton.PlayForward();

        CreditButton.from = 0f;
        CreditButton.to = 1f;
        CreditButton.delay = .7f;
        CreditButton.enabled = true;
        CreditButton.ResetToBeginning();
        CreditButton.PlayForward();

        RealStoreAlpha.from = 0f;
        RealStoreAlpha.to = 1f;
        RealStoreAlpha.delay = .7f;
        RealStoreAlpha.enabled = true;
        RealStoreAlpha.ResetToBeginning();
        RealStoreAlpha.PlayForward();

        GameObjectHelper.Instance.gameState = GameState.NONE;
        // coll runs at 0.8 s, so MAINMENU is restored before the store group's 1.1 s delay has
        // passed.
        Invoke("coll", .8f);
    }

    void coll()
    {
        collider.enabled = true;
        GameObjectHelper.Instance.gameState = GameState.MAINMENU;
    }
}
