/*
 * Requests a rewarded ad for adLocation when clicked outside TITLE. It first closes the
 * notification or insufficient-funds popup if needed, then locks its collider for 0.8 s and shows
 * a daily-limit notice instead when AdPolicy refuses.
 */
using UnityEngine;

public class IWantAd : MonoBehaviour {
	public bool isRepeat = false;
	public AdLocation adLocation = AdLocation.VirtualCurrency1;

	void OnClick () {
		if(GameObjectHelper.Instance.gameState==GameState.TITLE)
		return ;

		if(isRepeat)
		GameObjectHelper.Instance.ShowNotifPop(false);
		
		if(GameObjectHelper.Instance.gameState==GameState.INSUFPOP)
		GameObjectHelper.Instance.ShowInsufficientPop(false);
		
		collider.enabled = false;

		Invoke("coll",0.8f);

		if(!GameObjectHelper.Instance.AdPolicy()){
			GameObjectHelper.Instance.ShowSimpleNotif("You have reached maximum limit of daily free gifts. Try again tomorrow.");
			return ;
		}

		AdsController.Instance.AdIncentive(adLocation.ToString(), null);
	}

	void coll(){
		collider.enabled = true;
	}
}
