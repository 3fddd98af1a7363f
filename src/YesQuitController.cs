/*
 * Handles a click that quits the current round. It blocks repeat clicks and hides the confirm,
 * option, menu and stage UI. Classic then ends through the next-stage animation, while Arcade and
 * Zen reset the timer to 60, and Arcade also leaves frenzy and restores its music.
 */
using UnityEngine;

public class YesQuitController : MonoBehaviour {
	
	private RetryController retryController;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnClick () {
		// Stays disabled until enable runs half a second later through Invoke by name.
		collider.enabled = false;
		GameObjectHelper.Instance.gameState = GameState.NONE;
		if(!GameObjectHelper.Instance.sound.mute)
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
		
		GameObjectHelper.Instance.ShowConfirmBox(false);
		GameObjectHelper.Instance.ShowOption(false);
		GameObjectHelper.Instance.ShowMenuButton(false);
		GameObjectHelper.Instance.showStageLabel(false);
		
		if(GameObjectHelper.Instance.gameMode == GameMode.Classic){
			GameObjectHelper.Instance.isQuitting = true;
			GameObjectHelper.Instance.NextStageAnimation();
		}else if(GameObjectHelper.Instance.gameMode == GameMode.Arcade){
			GameStageController.Instance.currentStageTimes = 60f;
			if(ArcadeGenerator.Instance.isFrenzy){
				ArcadeGenerator.Instance.isFrenzy = false;
				GameObjectHelper.Instance.showFrenzy(false);
				GameObjectHelper.Instance.StartCoroutine("ChangeBG", GameObjectHelper.Instance.OSTArcadeGame);
			}
		}else{
			GameStageController.Instance.currentStageTimes = 60f;
		}
		Invoke ("enable", .5f);
	}
	
	void enable () {
		collider.enabled = true;
		// Classic stays in NONE; only Arcade and Zen return to IN_GAME.
		if(GameObjectHelper.Instance.gameMode == GameMode.Arcade || GameObjectHelper.Instance.gameMode == GameMode.Zen)
			GameObjectHelper.Instance.gameState = GameState.IN_GAME;
	}
	
}
