/*
 * Back button for the second store view: hides that view and stays disabled for 1 s to block
 * repeat clicks.
 */
using UnityEngine;

public class BackToStore : MonoBehaviour {

	void Start () {
	
	}
	
	private void OnClick(){
		if(!GameObjectHelper.Instance.sound.mute){
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.BackSound);
		}
		collider.enabled = false;
		GameObjectHelper.Instance.ShowStore2(false);
		Invoke("coll",1f);
	}

	private void coll(){
		collider.enabled = true;
	}
}
