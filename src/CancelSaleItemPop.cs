/*
 * Acts only in the SALE state: it closes the sale popup, and after 1 s the sale icon is shown
 * again and the button re-enabled.
 */
using UnityEngine;

public class CancelSaleItemPop : MonoBehaviour {
	

	private void OnClick(){
		if(GameObjectHelper.Instance.gameState == GameState.SALE){
			collider.enabled = false;
			if(!GameObjectHelper.Instance.sound.mute){
				GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.BackSound);
			}
			GameObjectHelper.Instance.ShowSalePop(false);
			Invoke("coll",1f);
		}
	}
	
	private void coll(){
		GameObjectHelper.Instance.ShowSaleIcon(true);
		collider.enabled = true;
	}
}
