/*
 * Restores a purchase when clicked: it starts a billing restore, connects to Google Play if
 * needed, then loads cloud state slot 0. A 5-second timer calls coll, which reports failure unless
 * OnStateUpdated arrives first. OnStateUpdated sets isSuccess, cancels the timer and runs coll
 * itself. It then applies the loaded state to GameData's showAdvertisement flag.
 */
using UnityEngine;
using UnionAssets.FLE;

public class RestorePurchase : MonoBehaviour {

	public UILabel label;

	/// <summary>
	/// Set only by OnStateUpdated; coll reads it to choose between silently resetting and showing
	/// the failure message, then clears it.
	/// </summary>
	private bool isSuccess;
	// Use this for initialization
	void Start () {
		GoogleCloudManager.instance.addEventListener("state_conflict", OnStateConflict);
	}

	// The cloud manager outlives the scene, so the listener goes with this object.
	void OnDestroy () {
		GoogleCloudManager.instance.removeEventListener("state_conflict", OnStateConflict);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnClick()
    {
		collider.enabled = false;
		if(!GameBilling.isInited)
		{
			GameBilling.init();
		}

		GameBilling.restore();
		GooglePlayConnection.instance.addEventListener("player_connected", OnGoogleConnected);
		// When already connected the handler runs at once, and either way OnGoogleConnected
		// removes the listener added above.
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) OnGoogleConnected(); else GooglePlayConnection.instance.connect();
		Invoke("coll", 5f);

		AndroidMessage.Create("Restore Purchase", "Your purchase is being restored.");

		// Clicks are blocked for half a second only, not for the whole 5-second wait.
		Invoke("coll2",.5f);
    }

	void coll2()
	{
		collider.enabled = true;
	}

	void coll()
	{
		if(isSuccess)
		{
			collider.enabled = true;
			isSuccess = false;
		}
		else
		{
			collider.enabled = true;
			AndroidMessage.Create("Restore failed", "Restore purchase can't be completed. Please try again later.");
		}

		label.text = "Restore\nPurchase";
		
	}

	void OnGoogleConnected()
	{
		//remove listener
		GooglePlayConnection.instance.removeEventListener("player_connected", OnGoogleConnected);
		
		// One handler serves three events and removes all three when it runs, so it runs once per
		// load.
		GoogleCloudManager.instance.addEventListener("state_updated", OnStateUpdated);
		GoogleCloudManager.instance.addEventListener("state_loaded", OnStateUpdated);
		GoogleCloudManager.instance.addEventListener("state_resolved", OnStateUpdated);
		
		
		//load state 0
		GoogleCloudManager.instance.loadState(0);
	}

	void OnStateUpdated (CEvent e) {
		GoogleCloudResult result = e.data as GoogleCloudResult;
		
		GoogleCloudManager.instance.removeEventListener("state_updated", OnStateUpdated);
		GoogleCloudManager.instance.removeEventListener("state_loaded", OnStateUpdated);
		GoogleCloudManager.instance.removeEventListener("state_resolved", OnStateUpdated);

		isSuccess = true;
		CancelInvoke("coll");
		coll();
		
		try {
			// Any nonzero value maps to 1, e.g. "5" gives 1 and "0" gives 0; a non-numeric string
			// throws and is caught, leaving the flag unchanged.
			int showAd = System.Convert.ToInt32(result.stateDataString);
			
			if(showAd == 0)
			{
				GameData.Instance.data.showAdvertisement = 0;
				
			}
			else
			{
				GameData.Instance.data.showAdvertisement = 1;
			}
		}
		catch
		{
			
		}
		
		// Runs even when parsing failed.
		GameObjectHelper.Instance.NoAdsOwned();

		AndroidMessage.Create("Restore completed", "Your purchase has been restored. ");
	}
	
	void OnStateConflict (CEvent e) {
		
	}
}
