using UnityEngine;

public class ExitStageButtonController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick(){
		// The collider stays off for half a second, so repeated taps are ignored while the option
		// box gives way to the confirm box.
		collider.enabled = false;
		if(!GameObjectHelper.Instance.sound.mute){GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.BackSound);}
		GameObjectHelper.Instance.ShowOptionBox(false);
		GameObjectHelper.Instance.ShowConfirmBox(true);
		Invoke("enable", 0.5F);
	}

	void enable(){
		collider.enabled = true;
	}
}
