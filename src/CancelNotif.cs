/*
 * Closes the notif popup with the back sound and blocks this button for 1 s against repeat clicks.
 */
using UnityEngine;

public class CancelNotif : MonoBehaviour {


	private void OnClick(){
		collider.enabled = false;
		if(!GameObjectHelper.Instance.sound.mute){
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.BackSound);
		}
		GameObjectHelper.Instance.ShowNotifPop(false);
		Invoke("coll",1f);
		
	}
	
	private void coll(){
		collider.enabled = true;
	}
}
