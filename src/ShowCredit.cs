/*
 * Runs the main-menu-to-credits transition in the same way the achievements button does, when this
 * button is clicked while the state is MAINMENU. The click plays a sound and fades out this
 * button, the store button and each entry in otherBtn. It slides and fades the arcade, play and
 * store buttons upward, and after 0.85 seconds moves both credit containers in. The state stays
 * NONE until coll runs 1.5 seconds later. coll turns clicks back on, sets CREDITS, unlocks the
 * credit achievement and saves game data only when that unlock marked achievements dirty.
 */
using UnityEngine;

public class ShowCredit : MonoBehaviour {
	public TweenAlpha startShape;
	public TweenPosition startShapePosition;
	public TweenPosition LongBG;
	private TweenAlpha _self;
	public TweenPosition PlayPos, StorePos, ArcPos;
	public TweenAlpha PlayAlpha, StoreAlpha, ArcAlpha;
	public TweenAlpha RealStoreAlpha;
	public TweenPosition CreditContainer1, CreditContainer2;
	/// <summary>
	/// Every button in this array gets the same 1-to-0 fade. An empty array just skips the loop.
	/// </summary>
	public TweenAlpha[] otherBtn;
		// Use this for initialization
		void Start () {
		_self = GetComponent<TweenAlpha>();
		}
		
		// Update is called once per frame
		void Update () {
		
		}

	void OnClick() {
		if(GameObjectHelper.Instance.gameState == GameState.MAINMENU){
			if(!GameObjectHelper.Instance.sound.mute){
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.CreditSound);
			}
			collider.enabled = false;
			LongBG.enabled = true;
			LongBG.delay = 0.25f;
			LongBG.duration = 0.8f;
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
			for(int i = 0; i < otherBtn.Length; i++){
				otherBtn[i].from = 1;
				otherBtn[i].to = 0;
				otherBtn[i].delay = 0f;
				otherBtn[i].enabled = true;
				otherBtn[i].ResetToBeginning();
				otherBtn[i].PlayForward();
			}
			ArcPos.delay = ArcAlpha.delay = PlayPos.delay = PlayAlpha.delay = StorePos.delay = StoreAlpha.delay = 0f;
			ArcAlpha.duration = PlayAlpha.duration = StoreAlpha.duration = 0.5f;
			ArcAlpha.enabled = true;
			// The first PlayReverse sets the reverse direction, so ResetToBeginning snaps each
			// alpha to its end value. The second PlayReverse then fades from there.
			ArcAlpha.PlayReverse();
			ArcAlpha.ResetToBeginning();
			ArcAlpha.PlayReverse();
			ArcPos.enabled = true;
			ArcPos.from = ArcPos.transform.localPosition;
			// The 400-unit rise is taken from the current local position, so a second visit starts
			// from wherever the button now sits.
			ArcPos.to = new Vector3(ArcPos.transform.localPosition.x, ArcPos.transform.localPosition.y+400, ArcPos.transform.localPosition.z);
			ArcPos.ResetToBeginning();
			ArcPos.PlayForward();
			ArcAlpha.enabled = true;
			PlayAlpha.PlayReverse();
			PlayAlpha.ResetToBeginning();
			PlayAlpha.PlayReverse();
			PlayPos.enabled = true;
			PlayPos.from = PlayPos.transform.localPosition;
			PlayPos.to = new Vector3(PlayPos.transform.localPosition.x, PlayPos.transform.localPosition.y+400, PlayPos.transform.localPosition.z);
			PlayPos.ResetToBeginning();
			PlayPos.PlayForward();
			StoreAlpha.enabled = true;
			StoreAlpha.PlayReverse();
			StoreAlpha.ResetToBeginning();
			StoreAlpha.PlayReverse();
			StorePos.enabled = true;
			StorePos.from = StorePos.transform.localPosition;
			StorePos.to = new Vector3(StorePos.transform.localPosition.x, StorePos.transform.localPosition.y+400, StorePos.transform.localPosition.z);
			StorePos.ResetToBeginning();
			StorePos.PlayForward();
			// Both credit containers start together after the same 0.85-second delay.
			CreditContainer1.enabled = true;
			CreditContainer1.delay = 0.85f;
			CreditContainer1.PlayForward();
			CreditContainer2.enabled = true;
			CreditContainer2.delay = 0.85f;
			CreditContainer2.PlayForward();
			GameObjectHelper.Instance.gameState = GameState.NONE;
			if(!GameObjectHelper.Instance.CreditPanel.activeSelf){
				GameObjectHelper.Instance.CreditPanel.SetActive(true);
			}
			Invoke("coll", 1.5f);
		}
	}

	void coll(){
		collider.enabled = true;
		GameObjectHelper.Instance.gameState = GameState.CREDITS;
		// The save runs only when Achievement.isDirty is set; if the credit achievement was
		// already unlocked and nothing changed, no save happens.
		Achievement.Unlock(AchievementType.CREDIT);
        if (Achievement.isDirty)
        {
                GameData.Instance.Save();             
        }
	}
}
