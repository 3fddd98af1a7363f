using UnityEngine;

public class CloseHighScorePopUp : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void OnClick(){
		// Ignores clicks unless the game state is NOTIFARCADEHIGHSCORE.
		if(GameObjectHelper.Instance.gameState == GameState.NOTIFARCADEHIGHSCORE){
			GameObjectHelper.Instance.ShowNotifHighScorePop(false);
		}
	}
}
