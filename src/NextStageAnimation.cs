/*
 * Scoreboard button that shifts the stage number by stageMod and moves on. A click stops the score
 * tally coroutines, writes the final balance and disables the collider. It then leaves SCOREBOARD
 * so repeat clicks do nothing. It calls OnNextStage in create mode and the helper's stage
 * animation otherwise, and coll restores the collider one second later.
 */
using UnityEngine;
using System.Xml.Serialization;

public class NextStageAnimation : MonoBehaviour
{
	public delegate void onNextStage(int i, bool t);
	public int stageMod;
	public ScoreBoardAnimation score;
	public onNextStage OnNextStage;

	// Use this for initialization
	void Start ()
	{
		
	}

	void OnClick()
	{
		if(GameObjectHelper.Instance.gameState == GameState.SCOREBOARD)
		{
			score.StopCoroutine("coinsound");
			score.StopCoroutine("sound");
			score.StopCoroutine("TweenBalance");
			
			score.Balance.text = "[ffb628]" + GameData.Instance.data.Balance.ToString("#,##0");
			score.GainedBalance.text = "[ffb638]0 [999999])";
			
			if(!GameObjectHelper.Instance.sound.mute)
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);

			collider.enabled = false;
			GameObjectHelper.Instance.gameState = GameState.NONE;
			GameStageController.Instance.stageNumber += stageMod;

			if(OnNextStage != null && ArcadeGenerator.Instance.createMode)
			{
				// A stageMod of -1 is passed as true, matching the isRetrying flag set in the
				// other branch.
				OnNextStage(GameStageController.Instance.stageNumber -1, stageMod == -1 ? true : false);
			}
			else
			{
				if(stageMod == -1)
				{
					GameObjectHelper.Instance.isRetrying = true;
				}
				GameObjectHelper.Instance.NextStageAnimation();
			}

			Invoke("coll",1);
		}
	}

	void coll()
	{
		collider.enabled = true;
	}
}
