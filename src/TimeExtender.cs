/*
 * Handles the time extender item. A click checks the game state, pause, item stock and a
 * one-use-per-session limit before use runs. use spends an item, plays the effects and sound, and
 * lowers the current stage timer by 15. It also records analytics in Classic or usage counts and
 * achievements in other modes, then saves. Start stores the starting local position and Reset
 * returns the object to it.
 */
using UnityEngine;

public class TimeExtender : MonoBehaviour {

	private Vector3 pos;
	private int dist = 330;

	public void Reset()
	{
		transform.localPosition = pos;
	}
	
	void Start () 
	{
		pos = transform.localPosition;
	}
	
	/// <summary>
	/// use doesn't check stock or limits itself; OnClick does those checks before calling it.
	/// </summary>
	public void use()
	{
		// The item count drops only while timeExtenderMaster is 0.
		if (GameData.Instance.data.timeExtenderMaster == 0)
		{
			GameData.Instance.data.timeExtender--;
		}
		
		GameObjectHelper.Instance.timeEffect.PlayForward();
		GameObjectHelper.Instance.timeEffect.ResetToBeginning();
		GameObjectHelper.Instance.timePointer.enabled = true;
		GameObjectHelper.Instance.timePointerSwipe.enabled = true;
		GameObjectHelper.Instance.timePointer.ResetToBeginning();
		GameObjectHelper.Instance.timePointerSwipe.ResetToBeginning();
		GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.timeEffect, true);
		GameObjectHelper.Instance.timePointerBlast.PlayForward();
		GameObjectHelper.Instance.timePointerBlast.ResetToBeginning();
		GameObjectHelper.Instance.timePointerBlast.PlayForward();
		GameObjectHelper.Instance.timePointerBlastAlpha.PlayForward();
		GameObjectHelper.Instance.timePointerBlastAlpha.ResetToBeginning();
		GameObjectHelper.Instance.timePointerBlastAlpha.PlayForward();
		
		GameObjectHelper.Instance.SmallFlashTop.color = new Color(0.411f ,0.827f, 0.827f);
		GameObjectHelper.Instance.SmallFlashBottom.color = new Color(0.411f ,0.827f, 0.827f);
		GameObjectHelper.Instance.SmallFlash.enabled = true;
		GameObjectHelper.Instance.SmallFlash.ResetToBeginning();
		
		// The TimeAdded popup is parented to the shared container at its origin and destroyed
		// after one second.
		GameObject tempPoint = Instantiate(GameObjectHelper.Instance.TimeAdded, Vector3.zero, Quaternion.identity) as GameObject;
		tempPoint.transform.parent = GameObjectHelper.Instance.PerfectGreatCoolContainer;
		tempPoint.transform.localPosition = new Vector3(0f, 0f, 0f);
		Destroy(tempPoint, 1f);
		
		if (GameObjectHelper.Instance.gameMode == GameMode.Classic)
		{
			// The event name carries the set number and the stage within it, each padded to two
			// digits. For example, with stageNumber 85 and StagePerSets 40, the name ends with
			// ":03:06".
			GA.API.Design.NewEvent("Item:Used:TimeExtender:" + (Mathf.FloorToInt(GameStageController.Instance.stageNumber/GameStageController.Instance.StagePerSets)+1).ToString("D2") + ":" + (GameStageController.Instance.stageNumber%40+1).ToString("D2"), 1f);
		}
		else
		{
			// Outside Classic both the session and the lifetime counters go up. Achievements 32,
			// 33 and 34 are incremented and unlocked once the lifetime count reaches 3, 10 and 50.
			ArcadeGenerator.Instance.timeExtenderUsage++;
			GameData.Instance.data.timeExtenderUsage++;
			Achievement.Increment(32,1);
			Achievement.Increment(33,1);
			Achievement.Increment(34,1);
			if (GameData.Instance.data.timeExtenderUsage >= 50)
			{
				Achievement.Unlock(34);
			}
			if (GameData.Instance.data.timeExtenderUsage >= 10)
			{
				Achievement.Unlock(33);
			}
			if (GameData.Instance.data.timeExtenderUsage >= 3)
			{
				Achievement.Unlock(32);
			}
			
			if (ArcadeGenerator.Instance.timeExtenderUsage >= 1)
			{
				GameObjectHelper.Instance.limitTimeText.alpha = 1;
			}
		}
		
		
		GameObjectHelper.Instance.UpdateItemText();
		if (!GameObjectHelper.Instance.sound.mute)
		{
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.timeExtenderSound);
		}
		// Lowers the running stage time value by 15, then saves the changed item and usage counts.
		GameStageController.Instance.currentStageTimes -= 15f;
		GameData.Instance.Save();
	}
	
	void coll()
	{
		collider.enabled = true;
	}
	
	/// <summary>
	/// The checks run in order: in-game and not paused, at least one item, not yet used this
	/// session, timeExtenderMaster not 1. The first failing check returns. Running out of items
	/// also opens the store.
	/// </summary>
	void OnClick()
	{
		if (GameObjectHelper.Instance.gameState == GameState.IN_GAME)
		{
			if (GameObjectHelper.Instance.isPause)
			{
				return;
			}
			if (GameData.Instance.data.timeExtender < 1)
			{
				GameObjectHelper.Instance.ShowSimpleNotif("Not enough Item");
				GameObjectHelper.Instance.UpdateItemText();
				GameObjectHelper.Instance.ShowStore(true);
				if (!GameObjectHelper.Instance.sound.mute)
				{
					GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemFailSound);
				}
				return;
			}
			
			// The session limit reads ArcadeGenerator's counter, which use raises only outside
			// Classic.
			if (ArcadeGenerator.Instance.timeExtenderUsage >= 1)
			{
				GameObjectHelper.Instance.limitTimeText.alpha = 1;
				GameObjectHelper.Instance.ShowSimpleNotif("You have reached maximum usage of this item in single session");
				if (!GameObjectHelper.Instance.sound.mute)
				{
					GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.ItemFailSound);
				}
				return;
			}
			
			if (GameData.Instance.data.timeExtenderMaster == 1)
			{
				return;
			}
			use();
			
		}
	}
	
}
