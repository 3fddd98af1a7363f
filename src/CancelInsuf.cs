/*
 * Closes the insufficient popup with the back sound and keeps this button disabled for 1 s against
 * repeat clicks.
 */
using UnityEngine;

public class CancelInsuf : MonoBehaviour {

	
	private void OnClick(){
		collider.enabled = false;
		if(!GameObjectHelper.Instance.sound.mute){
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.BackSound);
		}
		GameObjectHelper.Instance.ShowInsufficientPop(false);
		Invoke("coll",1f);

	}
	
	private void coll(){
		collider.enabled = true;
	}
}
