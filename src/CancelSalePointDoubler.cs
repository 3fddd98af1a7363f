/*
 * Acts only in the SALEDOUBLER state: it closes the point doubler sale popup and blocks this
 * button for 1 s.
 */
using UnityEngine;

public class CancelSalePointDoubler : MonoBehaviour {
	
	private void OnClick(){
		if(GameObjectHelper.Instance.gameState == GameState.SALEDOUBLER){
			collider.enabled = false;
			if(!GameObjectHelper.Instance.sound.mute){
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.BackSound);
			}
			GameObjectHelper.Instance.ShowSalePointDoublerPop(false);
			Invoke("coll",1f);
		}
	}
	
	private void coll(){
		collider.enabled = true;
	}
}
