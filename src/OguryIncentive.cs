/*
 * Callbacks for an ad that pays a reward. Each one returns the game from OGURY to _lastOgury. A
 * missing ad retries AdIncentive with the saved location and oguryCut. A found ad logs that
 * location, adds to AdShown and AdsLimit, and plays the store sound.
 */
using UnityEngine;

public class OguryIncentive : WPresage.IADHandler {

	#region IADHandler implementation

	public void OnAdNotFound ()
	{
		Debug.Log("onAdNotFound");
		if(GameObjectHelper.Instance.gameState == GameState.OGURY)
			GameObjectHelper.Instance.gameState = AdsController.Instance._lastOgury;

		if(AdsController.Instance.oguryCut.Count > 0)
		{
			AdsController.Instance.AdIncentive(AdsController.Instance.oguryAdLocation,AdsController.Instance.oguryCut.ToArray());
		}
	}

	public void OnAdFound ()
	{
		Debug.Log("onAdFound");
		GA.API.Design.NewEvent("Ads:Success:Ogury:"+AdsController.Instance.oguryAdLocation,1);
		AdsController.Instance.AdShown++;
		GameData.Instance.data.AdsLimit++;
		if(!GameObjectHelper.Instance.sound.mute)
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StoreSound);
		
		if(GameObjectHelper.Instance.gameState == GameState.OGURY)
			GameObjectHelper.Instance.gameState = AdsController.Instance._lastOgury;
	}

	public void OnAdClosed ()
	{
		Debug.Log("onAdClosed");

		if(GameObjectHelper.Instance.gameState == GameState.OGURY)
			GameObjectHelper.Instance.gameState = AdsController.Instance._lastOgury;

		// The 500 reward is paid on close, not when the ad is found. Every balance label is then
		// refreshed and the data saved before the notification popup shows.
		GameData.Instance.data.Balance += ((decimal) 500);
		for(int i = 0; i<GameObjectHelper.Instance.balText.Length;i++)
		{
			GameObjectHelper.Instance.balText[i].text = "[ffb628]" + GameData.Instance.data.Balance.ToString("#,##0");
		}

		GameData.Instance.Save();
		
		GameObjectHelper.Instance.ShowNotifPop(true);
	}

	#endregion
}
