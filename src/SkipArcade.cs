/*
 * Spends one skip item during play to jump to the next arcade stage. A click counts only in
 * IN_GAME and when the game is not paused. With no items left, it shows a notice and the store.
 * Otherwise use decrements the item and updates usage counters, analytics and achievements. It
 * then saves, starts NextStageArcade and disables the button for half a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkipArcade : MonoBehaviour {
	
	/// <summary>
	/// Local position captured in Start; Reset puts the button back there.
	/// </summary>
	private Vector3 pos;
	private List<UISprite> chk;
	private List<float> chksize;
	private List<GamePieceController> piece;
	public bool Animate;
	public float speed;
	public BoxCollider MenuCollider;
	private int dist = 330;
	// Use this for initialization
	void Start () {
		pos = transform.localPosition;
	}

	public UIPanel container;
	public void Reset(){
		transform.localPosition = pos;
	}
	private IEnumerator re(){
		yield return null;
		container.widgetsAreStatic = true;
	}
	
	void use(){
		collider.enabled = false;
		GameData.Instance.data.skipArcade--;
		if(GameObjectHelper.Instance.gameMode == GameMode.Classic){
			// The event name holds a two-digit set number and stage number. For stageNumber 45
			// with StagePerSets 40, the set is 45/40+1 = 02 and the stage is 45%40+1 = 06.
			GA.API.Design.NewEvent("Item:Used:Skip:"+(Mathf.FloorToInt(GameStageController.Instance.stageNumber / GameStageController.Instance.StagePerSets)+1).ToString("D2")+":"+((GameStageController.Instance.stageNumber % 40)+1).ToString("D2"), 1);
		}else if(GameObjectHelper.Instance.gameMode == GameMode.Arcade){
			ArcadeGenerator.Instance.skipUsage++;
			GameData.Instance.data.skipUsage++;
			Achievement.Increment(AchievementType.SKIP, 1);
			// The skip achievement unlocks once total skips reach 20, while Increment also reports
			// each single use.
			if(GameData.Instance.data.skipUsage >= 20)
				Achievement.Unlock(AchievementType.SKIP);
		}else{
			GameData.Instance.data.skipUsage++;
			GameData.Instance.data.lastZenSkipUsage++;
			Achievement.Increment(AchievementType.SKIP, 1);
			if(GameData.Instance.data.skipUsage >= 20)
				Achievement.Unlock(AchievementType.SKIP);

		}
		// The decremented item count and counters are saved before the stage changes.
		GameData.Instance.Save();
		GameObjectHelper.Instance.UpdateItemText();
		if(!GameObjectHelper.Instance.sound.mute){
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.skipSound);
		}
		GameStageController.Instance.StartCoroutine("NextStageArcade");
		ArcadeGenerator.Instance.repeatNum--;
		// The 0.5-second lockout stops a double tap from using two items on one stage.
		Invoke("coll", 0.5f);
	}

	void coll(){
		collider.enabled = true;
	}
	
	void OnClick() {
		if(GameObjectHelper.Instance.gameState == GameState.IN_GAME){
			if(GameObjectHelper.Instance.isPause){
				return;
			}
			// A count below 1 never reaches use, so the item count is only decremented while it is
			// at least 1.
			if(GameData.Instance.data.skipArcade < 1){
				GameObjectHelper.Instance.ShowSimpleNotif("Not enough Item");
				GameObjectHelper.Instance.UpdateItemText();
				GameObjectHelper.Instance.ShowStore(true);
				if(!GameObjectHelper.Instance.sound.mute){
					GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemFailSound);
				}
			}else{
				use();
			}
		}
	}
}
