/*
 * Opens the carousel tutorial from arcade home. It sets the state to NONE, hides home and the back
 * button, and switches to ARCADETUTORIAL only after the carousel's tween finishes.
 */
using UnityEngine;

public class ShowTutorial : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClick(){
		if(GameObjectHelper.Instance.gameState == GameState.ARCADEHOME){
			if(!GameObjectHelper.Instance.sound.mute){
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.Etc);
			}
			GameObjectHelper.Instance.gameState = GameState.NONE;
			GameObjectHelper.Instance.showCarouselTutorial(true);
			GameObjectHelper.Instance.ShowBackButton(false);
			EventDelegate ev = new EventDelegate(this, "coll2");
			ev.oneShot = true;
			// The one-shot callback fires once, after the carousel tween ends, and is then
			// removed.
			GameObjectHelper.Instance.CarouselTutorial.onFinished.Add(ev);
			GameObjectHelper.Instance.TweenAlphaHelper(GameObjectHelper.Instance.HomeAlpha, false);
		}
	}

	void coll2(){
		GameObjectHelper.Instance.gameState = GameState.ARCADETUTORIAL;
	}
}
