/*
 * Callbacks for an ad request. Each callback returns the game from OGURY to AdsController's saved
 * _lastOgury, and changes nothing if the state has moved on. A found ad adds to AdShown and sends
 * an event tagged Main or Auto. A missing ad retries AdCheck with oguryCut when that list is not
 * empty.
 */
using UnityEngine;

public class Ogury : WPresage.IADHandler  {

	#region IADHandler implementation

	public void OnAdNotFound ()
	{
		Debug.Log("onAdNotFound");
		if(GameObjectHelper.Instance.gameState == GameState.OGURY)
			GameObjectHelper.Instance.gameState = AdsController.Instance._lastOgury;

		if(AdsController.Instance.oguryCut.Count > 0)
		{
			AdsController.Instance.AdCheck(AdsController.Instance.oguryCut.ToArray());
		}
	}

	public void OnAdFound ()
	{
		Debug.Log("onAdFound");
		AdsController.Instance.AdShown++;
		GA.API.Design.NewEvent("Ads:Success:Ogury:"+(GameObjectHelper.Instance.isMainMenu ? "Main":"Auto"),1);
		if(GameObjectHelper.Instance.gameState == GameState.OGURY)
			GameObjectHelper.Instance.gameState = AdsController.Instance._lastOgury;
	}

	public void OnAdClosed ()
	{
		Debug.Log("onAdClosed");
		if(GameObjectHelper.Instance.gameState == GameState.OGURY)
			GameObjectHelper.Instance.gameState = AdsController.Instance._lastOgury;
	}

	#endregion
}
