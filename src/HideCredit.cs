/*
 * Plays the animated return from the credits screen to the main menu when clicked, and does
 * nothing unless the game is in the CREDITS state. A back sound plays unless muted, then staggered
 * tweens run. The background starts after 0.3 s. The arc, play and store elements fade and slide
 * in at delays of 0.3, 0.7 and 1.1 s. Both credit containers reverse at once, and four buttons
 * fade from 0 to 1 after 0.7 s. The state stays NONE until coll restores MAINMENU and the collider
 * 0.8 s later.
 */
using UnityEngine;

public class HideCredit : MonoBehaviour {
	public TweenAlpha startShape;
	public TweenPosition startShapePosition;
	public TweenPosition LongBG;
	public TweenAlpha AchievementButton;
	public TweenAlpha CreditButton;
	public TweenAlpha LdbButton;
	public TweenPosition PlayPos;
	public TweenPosition StorePos;
	public TweenPosition ArcPos;
	public TweenAlpha PlayAlpha;
	public TweenAlpha StoreAlpha;
	public TweenAlpha ArcAlpha;
	public TweenAlpha RealStoreAlpha;
	public TweenPosition CreditContainer1;
	public TweenPosition CreditContainer2;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick(){
		if(GameObjectHelper.Instance.gameState!=GameState.CREDITS)
		return ;

		if(!GameObjectHelper.Instance.sound.mute){
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.BackSound);
		}
		
		// Turning the collider off stops further clicks on this object until coll re-enables it.
		collider.enabled = false;
		LongBG.enabled = true;
		LongBG.delay = 0.3f;
		LongBG.duration = 0.8f;
		LongBG.PlayForward();
		
		ArcAlpha.duration = PlayAlpha.duration = StoreAlpha.duration = 0.5f;
		ArcPos.delay = ArcAlpha.delay = 0.3f;
		ArcAlpha.enabled = true;
		ArcAlpha.PlayForward();
		ArcPos.enabled = true;
		ArcPos.from = new Vector3(0,300,0);
		ArcPos.to = new Vector3(0,500,0);
		// Resetting after setting from and to makes each click replay the slide from its start
		// rather than from wherever the last run stopped.
		ArcPos.ResetToBeginning();
		ArcPos.PlayForward();
		
		PlayPos.delay = PlayAlpha.delay = 0.7f;
		PlayAlpha.enabled = true;
		PlayAlpha.PlayForward();
		PlayPos.enabled = true;
		PlayPos.from = new Vector3(0,-200,0);
		PlayPos.to = Vector3.zero;
		PlayPos.ResetToBeginning();
		PlayPos.PlayForward();
		
		StorePos.delay = StoreAlpha.delay = 1.1f;
		StoreAlpha.enabled = true;
		StoreAlpha.PlayForward();
		StorePos.enabled = true;
		StorePos.from = new Vector3(0,-700,0);
		StorePos.to = new Vector3(0,-500,0);
		StorePos.ResetToBeginning();
		StorePos.PlayForward();
		
		CreditContainer1.enabled = true;
		CreditContainer1.delay =  0;
		// Reversing sends both credit containers back toward their from position with no delay.
		CreditContainer1.PlayReverse();
		
		CreditContainer2.enabled = true;
		CreditContainer2.delay =  0;
		CreditContainer2.PlayReverse();
		
		CreditButton.from = 0;
		CreditButton.to = 1;
		CreditButton.delay = 0.7f;
		CreditButton.enabled = true;
		CreditButton.ResetToBeginning();
		CreditButton.PlayForward();
		
		RealStoreAlpha.from = 0;
		RealStoreAlpha.to = 1;
		RealStoreAlpha.delay = 0.7f;
		RealStoreAlpha.enabled = true;
		RealStoreAlpha.ResetToBeginning();
		RealStoreAlpha.PlayForward();
		
		AchievementButton.from = 0;
		AchievementButton.to = 1;
		AchievementButton.delay = 0.7f;
		AchievementButton.enabled = true;
		AchievementButton.ResetToBeginning();
		AchievementButton.PlayForward();
		
		LdbButton.from = 0;
		LdbButton.to = 1;
		LdbButton.delay = 0.7f;
		LdbButton.enabled = true;
		LdbButton.ResetToBeginning();
		LdbButton.PlayForward();
		
		// NONE during the transition makes a repeat click return at the state check, and so do
		// other handlers that test for CREDITS.
		GameObjectHelper.Instance.gameState = GameState.NONE;
		Invoke("coll",0.8f);
	}
	
	/// <summary>
	/// Runs 0.8 s after the click, while the store tweens (1.1 s delay plus 0.5 s) are still
	/// playing, so the menu is usable before they finish.
	/// </summary>
	void coll(){
		collider.enabled = true;
		GameObjectHelper.Instance.gameState = GameState.MAINMENU;
	}
}
