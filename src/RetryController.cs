/*
 * Handles the retry button while the option screen is up: it restarts the current mode, hides the
 * option UI and locks the button for half a second.
 */
using UnityEngine;

public class RetryController : MonoBehaviour {

	public GoToStageArcade go;
	public GoToStageZen gozen;
	void OnClick()
	{
		if(GameObjectHelper.Instance.gameState == GameState.OPTION || GameObjectHelper.Instance.gameState == GameState.CONFIRM_OPTION)
		{
			// Disabled to stop repeated clicks until enable runs through Invoke 0.5 seconds later.
			this.collider.enabled = false;
			if(!GameObjectHelper.Instance.sound.mute)
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);

			// Classic replays through NextStageAnimation; Arcade and every other mode delegate to
			// their stage launcher.
			if(GameObjectHelper.Instance.gameMode == GameMode.Classic)
			{
				GameObjectHelper.Instance.isRetrying = true;
				GameObjectHelper.Instance.gameState = GameState.NONE;
				GameObjectHelper.Instance.NextStageAnimation();
			}
			else if(GameObjectHelper.Instance.gameMode == GameMode.Arcade)
			{
				GameObjectHelper.Instance.isRetrying = true;
				go.OnClick();
			}
			else
			{
				GameObjectHelper.Instance.isRetrying = true;
				gozen.OnClick();
			}

			GameObjectHelper.Instance.ShowOption(false);
			GameObjectHelper.Instance.ShowOptionBox(false);
			GameObjectHelper.Instance.ShowMenuButton(false);
			GameObjectHelper.Instance.showStageLabel(false);

			this.Invoke("enable", .5f);
		}
	}

	private void enable()
	{
		this.collider.enabled = true;
	}
}
