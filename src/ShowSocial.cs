/*
 * Opens and closes the social panel as a toggle. From arcade home or the arcade leaderboard, a
 * click saves the current state in _prevSocial, fades the panel in and hides the back button. When
 * the fade finishes, open sets SOCIAL. From SOCIAL, a click fades the panel out, shows the back
 * button and, once the fade ends, close restores the saved state.
 */
using UnityEngine;

public class ShowSocial : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick(){
		if(GameObjectHelper.Instance.gameState == GameState.ARCADEHOME || GameObjectHelper.Instance.gameState == GameState.ARCADELEADERBOARD){
			if(!GameObjectHelper.Instance.sound.mute){
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
			}
			GameObjectHelper.Instance._prevSocial = GameObjectHelper.Instance.gameState;
			// NONE keeps both branches and other state-gated buttons from reacting while the panel
			// fades.
			GameObjectHelper.Instance.gameState = GameState.NONE;
			GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.SocialContainer, true);
			EventDelegate ev = new EventDelegate(this, "open");
			ev.oneShot = true;
			GameObjectHelper.Instance.SocialContainer.onFinished.Add(ev);
			GameObjectHelper.Instance.ShowBackButton(false);
		}else if(GameObjectHelper.Instance.gameState == GameState.SOCIAL){
			if(!GameObjectHelper.Instance.sound.mute){
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
			}
			GameObjectHelper.Instance.gameState = GameState.NONE;
			GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.SocialContainer, false);
			EventDelegate ev = new EventDelegate(this, "close");
			ev.oneShot = true;
			GameObjectHelper.Instance.SocialContainer.onFinished.Add(ev);
			GameObjectHelper.Instance.ShowBackButton(true);
		}
	}

	void open(){
		GameObjectHelper.Instance.gameState = GameState.SOCIAL;
	}

	void close(){
		// Goes back to either ARCADEHOME or ARCADELEADERBOARD, whichever was saved when the panel
		// opened.
		GameObjectHelper.Instance.gameState = GameObjectHelper.Instance._prevSocial;
	}
}
