/*
 * Handles the tap on the title screen. It plays the title sound unless muted, then fades the title
 * shapes out and lifts them away with staggered delays. It starts the background and menu-item
 * tweens and fades the secondary menu buttons in from zero. Last, it sets the shared game state to
 * MAINMENU. All work happens inside one OnClick call: the tween components are assigned in the
 * Inspector, and only their settings are changed here.
 */
using UnityEngine;
using LitJson;

public class GoToMainMenu : MonoBehaviour {
	
	public TweenAlpha startShape;
	public TweenAlpha nameAlpha;
	public TweenAlpha shardAlpha;
	public TweenPosition startShapePosition;
	public TweenPosition namePos;
	public TweenPosition shardPos;
	public TweenPosition LongBG;
	public TweenAlpha _self;
	
	
	public TweenPosition PlayPos;
	public TweenPosition StorePos;
	public TweenPosition ArcPos;
    public TweenAlpha PlayAlpha;
	public TweenAlpha StoreAlpha;
	public TweenAlpha CreditAlpha;
	public TweenAlpha AchievementAlpha;
	public TweenAlpha BoardAlpha;
	public TweenAlpha ArcAlpha;
	public TweenAlpha RealStoreAlpha;
	
	void Start () {
	}
	
	void Update () {
	}
	
	void OnClick() {
		
		if( !GameObjectHelper.Instance.sound.mute)
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.TitleSound);
			
		// Turning the collider off stops a second tap from restarting every tween partway through;
		// nothing in this class turns it back on.
		collider.enabled = false;
		
		// The three title parts fade out over 0.5s with delays of 0.15s (shard), 0.3s (name) and
		// 0.4s (start shape), so they vanish one after another; ResetToBeginning restarts each
		// tween from its newly set from value.
		startShape.from=1f;
		startShape.to=0f;
		startShape.duration=0.5f;
		startShape.delay=0.4f;
		startShape.enabled=true;
		startShape.ResetToBeginning();
		
		// Each position tween takes the current local position as its start and ends 250 units
		// higher, so every part rises by 250 wherever the layout placed it.
		startShapePosition.from =startShapePosition.transform.localPosition;	
		startShapePosition.to = new Vector3(startShapePosition.transform.localPosition.x,startShapePosition.transform.localPosition.y+250,startShapePosition.transform.localPosition.z);
		startShapePosition.duration=1f;
		startShapePosition.delay=0f;
		startShapePosition.enabled=true;
		startShapePosition.ResetToBeginning();
		
		nameAlpha.from=1f;
		nameAlpha.to=0f;
		nameAlpha.duration=0.5f;
		nameAlpha.delay=0.3f;
		nameAlpha.enabled=true;
		nameAlpha.ResetToBeginning();

		namePos.from=namePos.transform.localPosition;
		namePos.to=new Vector3(namePos.transform.localPosition.x,namePos.transform.localPosition.y+250,namePos.transform.localPosition.z);
		namePos.duration=1f;
		namePos.delay=0.3f;
		namePos.enabled=true;
		namePos.ResetToBeginning();
		
		shardAlpha.from=1f;
		shardAlpha.to=0f;
		shardAlpha.duration=0.5f;
		shardAlpha.delay=0.15f;
		shardAlpha.enabled=true;
		shardAlpha.ResetToBeginning();
		
		shardPos.from=shardPos.transform.localPosition;
		shardPos.to=new Vector3(shardPos.transform.localPosition.x,shardPos.transform.localPosition.y+250,shardPos.transform.localPosition.z);
		shardPos.duration=1f;
		shardPos.delay=0f;
		shardPos.enabled=true;
		shardPos.ResetToBeginning();
	
		LongBG.enabled = true;
	    LongBG.delay = 0f;
		LongBG.duration = 1.5f;
		
		LongBG.PlayForward();

		_self.enabled=true;
		_self.PlayForward();
		
		// These menu tweens are only enabled; they play with whatever from, to, duration and delay
		// they already carry.
		PlayAlpha.enabled = true;
		PlayPos.enabled = true;
		
		StoreAlpha.enabled = true;
		StorePos.enabled = true;
		
		ArcAlpha.enabled = true;
		ArcPos.enabled = true;
	
		//MainMenu Alpha Activate
		
		CreditAlpha.from=0f;
		// Each secondary button fades from 0 to 1 over 1s; the ResetToBeginning between the two
		// PlayForward calls puts it back at alpha 0, so the fade starts from invisible even if the
		// tween had run before.
		CreditAlpha.to=1f;
		CreditAlpha.duration=1f;
		CreditAlpha.enabled=true;
		CreditAlpha.PlayForward();
		CreditAlpha.ResetToBeginning();
		CreditAlpha.PlayForward();
		
		
		RealStoreAlpha.from=0f;
		RealStoreAlpha.to=1f;
		RealStoreAlpha.duration=1f;
		RealStoreAlpha.enabled=true;
		RealStoreAlpha.PlayForward();
		RealStoreAlpha.ResetToBeginning();
		RealStoreAlpha.PlayForward();
		
		AchievementAlpha.from=0f;
		AchievementAlpha.to=1f;
		AchievementAlpha.duration=1f;
		AchievementAlpha.enabled=true;
		AchievementAlpha.PlayForward();
		AchievementAlpha.ResetToBeginning();
		AchievementAlpha.PlayForward();
		
		BoardAlpha.from=0f;
		BoardAlpha.to=1f;
		BoardAlpha.duration=1f;
		BoardAlpha.enabled=true;
		BoardAlpha.PlayForward();
		BoardAlpha.ResetToBeginning();
		BoardAlpha.PlayForward();
		
		GameObjectHelper.Instance.gameState = GameState.MAINMENU;
		
	}
	

}
