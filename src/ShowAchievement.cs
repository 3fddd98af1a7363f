/*
 * Runs the main-menu-to-achievements transition when this button is clicked while the game state
 * is MAINMENU. The click plays a sound and fades out this button, the store button and one other
 * button. It slides the arcade, play and store buttons up 400 units while fading them, then slides
 * the achievement container in after a delay. During the transition the shared state is NONE,
 * which blocks handlers that check the state. Then coll, invoked 1.5 seconds later, re-enables
 * clicks and sets the state to ACHIEVEMENT. Start must have cached this object's own TweenAlpha
 * before any click.
 */
using UnityEngine;

public class ShowAchievement : MonoBehaviour {
	public TweenAlpha startShape;
	public TweenPosition startShapePosition;
	public TweenPosition LongBG;
	/// <summary>
	/// This object's own fade tween, looked up in Start; OnClick sets its values directly and would
	/// throw if no TweenAlpha sits on this GameObject.
	/// </summary>
	private TweenAlpha _self;
	public TweenPosition PlayPos, StorePos, ArcPos;
	public TweenAlpha PlayAlpha, StoreAlpha, RealStoreAlpha, ArcAlpha;
	public TweenPosition AchivementContainer;
	public TweenAlpha otherBtn;
	public TweenAlpha back;
		// Use this for initialization
		void Start () {
		_self = GetComponent<TweenAlpha>();
		}
		
		// Update is called once per frame
		void Update () {
		
		}

    void OnClick()
    {
        if (GameObjectHelper.Instance.gameState == GameState.MAINMENU)
        {
            if (!GameObjectHelper.Instance.sound.mute)
            {
                GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.CreditSound);
            }
            // Clicks stay off until coll runs, so a second click cannot restart the tweens halfway
            // through.
            collider.enabled = false;
            LongBG.enabled = true;
            LongBG.delay = 0.25f;
            LongBG.duration = 0.8f;
            // The background plays in reverse, after 0.25 seconds and over 0.8 seconds, so it
            // finishes at about 1.05 seconds, before coll fires at 1.5.
            LongBG.PlayReverse();
            _self.from = 1;
            _self.to = 0;
            _self.delay = 0f;
            _self.enabled = true;
            _self.ResetToBeginning();
            _self.PlayForward();
            RealStoreAlpha.from = 1;
            RealStoreAlpha.to = 0;
            RealStoreAlpha.delay = 0f;
            RealStoreAlpha.enabled = true;
            RealStoreAlpha.ResetToBeginning();
            RealStoreAlpha.PlayForward();
            otherBtn.from = 1;
            otherBtn.to = 0;
            otherBtn.delay = 0f;
            otherBtn.enabled = true;
            otherBtn.ResetToBeginning();
            otherBtn.PlayForward();
            ArcPos.delay = ArcAlpha.delay = PlayPos.delay = PlayAlpha.delay = StorePos.delay = StoreAlpha.delay = 0f;
            ArcAlpha.duration = PlayAlpha.duration = StoreAlpha.duration = 0.5f;
            ArcAlpha.enabled = true;
            // In NGUI, ResetToBeginning snaps to the start of the current direction. The first
            // PlayReverse sets reverse, so the reset jumps to the tween's end value. The second
            // PlayReverse then fades back from there over 0.5 seconds.
            ArcAlpha.PlayReverse();
            ArcAlpha.ResetToBeginning();
            ArcAlpha.PlayReverse();
            ArcPos.enabled = true;
            // The start and end points come from the current local position on each click: a
            // button at y = -200 slides to y = 200.
            ArcPos.from = ArcPos.transform.localPosition;
            ArcPos.to = new Vector3(ArcPos.transform.localPosition.x, ArcPos.transform.localPosition.y + 400, ArcPos.transform.localPosition.z);
            ArcPos.ResetToBeginning();
            ArcPos.PlayForward();
            ArcAlpha.enabled = true;
            PlayAlpha.PlayReverse();
            PlayAlpha.ResetToBeginning();
            PlayAlpha.PlayReverse();
            PlayPos.enabled = true;
            PlayPos.from = PlayPos.transform.localPosition;
            PlayPos.to = new Vector3(PlayPos.transform.localPosition.x, PlayPos.transform.localPosition.y + 400, PlayPos.transform.localPosition.z);
            PlayPos.ResetToBeginning();
            PlayPos.PlayForward();
            StoreAlpha.enabled = true;
            StoreAlpha.PlayReverse();
            StoreAlpha.ResetToBeginning();
            StoreAlpha.PlayReverse();
            StorePos.enabled = true;
            StorePos.from = StorePos.transform.localPosition;
            StorePos.to = new Vector3(StorePos.transform.localPosition.x, StorePos.transform.localPosition.y + 400, StorePos.transform.localPosition.z);
            StorePos.ResetToBeginning();
            StorePos.PlayForward();
            AchivementContainer.enabled = true;
            // The container starts 0.85 seconds after the click, once the 0.5-second button fades
            // are done.
            AchivementContainer.delay = 0.85f;
            AchivementContainer.PlayForward();
            // NONE holds every state-gated button idle until coll sets ACHIEVEMENT.
            GameObjectHelper.Instance.gameState = GameState.NONE;
            if (!GameObjectHelper.Instance.AchievementPanel.activeSelf)
            {
                GameObjectHelper.Instance.AchievementPanel.SetActive(true);
            }

            Invoke("coll", 1.5f);
        }
    }

    /// <summary>
    /// Called by the Invoke in OnClick, 1.5 seconds after the click, which leaves time for the
    /// container's 0.85-second delay.
    /// </summary>
    void coll()
    {
        collider.enabled = true;
        GameObjectHelper.Instance.gameState = GameState.ACHIEVEMENT;
    }
}
