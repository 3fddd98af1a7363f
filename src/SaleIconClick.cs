/*
 * Opens the sale popup when the icon is clicked outside the TITLE, CB and NONE states, recording
 * adLocation as the sale source and reporting an event named with it.
 */
using UnityEngine;

public class SaleIconClick : MonoBehaviour {

    public AdLocation adLocation;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick()
	{
		if(GameObjectHelper.Instance.gameState == GameState.TITLE || GameObjectHelper.Instance.gameState == GameState.CB || GameObjectHelper.Instance.gameState == GameState.NONE)
			return;

        GameObjectHelper.Instance.SaleSource = adLocation;

        GA.API.Design.NewEvent("Sale:Shown:StarterPack:" + GameObjectHelper.Instance.SaleSource, 1f);

		// Re-enabled half a second later by coll, blocking repeated clicks.
		collider.enabled = false;
		if(!GameObjectHelper.Instance.sound.mute)
			GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.StoreSound);
		GameObjectHelper.Instance.ShowSalePop(true);

		Invoke("coll", .5f);
	}

	void coll()
	{
		this.collider.enabled = true;
	}
}
