using UnityEngine;

public class CancelQuitController : MonoBehaviour {
	
	void Start () {
	
	}

	void Update () {
	
	}
	private void OnClick(){
		collider.enabled = false;
		if(!GameObjectHelper.Instance.sound.mute){
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.BackSound);
		}
		// Cancelling the quit confirmation takes the user back to the option box, not out of the
		// menu, as the back key does.
		GameObjectHelper.Instance.ShowOption();
		GameObjectHelper.Instance.ShowOptionBox(true);
		GameObjectHelper.Instance.ShowConfirmBox(false);
		Invoke("coll",1f);
	}

	
	private void coll(){
		collider.enabled = true;
	}
}
