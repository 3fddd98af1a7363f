/*
 * Closes the store on click, playing the back sound unless muted, and blocks repeat clicks for one
 * second.
 */
using UnityEngine;

public class CloseStore : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	private void OnClick(){
		if(!GameObjectHelper.Instance.sound.mute){GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.BackSound);}
		collider.enabled = false;
		GameObjectHelper.Instance.ShowStore(false);
		Invoke("coll", 1F);
	}

	private void coll(){
		collider.enabled = true;
	}
}
