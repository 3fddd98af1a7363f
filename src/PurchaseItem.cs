/*
 * A store button that, on click, either buys a bundle of a consumable (solutions, trackbacks,
 * skips, time extenders) with the saved in-game balance, or passes a product id to GameBilling for
 * a store purchase. Each click switches the collider off, and a delayed call to coll switches it
 * back on, so quick taps can't fire repeated purchases. A paid bundle checks the balance, sends an
 * analytics event, plays a sound, credits the item, takes the price and shows a floating label.
 * Every path that gets past the amount checks then refreshes the item texts and saves the game
 * data.
 */
using UnityEngine;

public class PurchaseItem : MonoBehaviour {

	public	enum Item
	{
        POINTS_5000 = 0,
        POINTS_15000 = 1,
        POINTS_25000 = 2,
        POINTS_50000 = 3,
		REMOVE_ADS,
        POINT_DOUBLER,
        SOLUTION,
        TRACKBACK,
        SKIP,
        TIME_EXTENDER,
        EVENT_ARCADE,
        TIME_EXTENDER_MASTER,
        ZEN_MODE
	}

	/// <summary>
	/// Bundle size. Consumables accept only the sizes listed in OnClick and ignore the click for
	/// any other value.
	/// </summary>
	public int Amount;
	public Item item;
    /// <summary>
    /// Indexed by (int)item, so its order has to match the Item enum; EVENT_ARCADE, value 10, maps
    /// to arcade_pack.
    /// </summary>
    string[] _arr = { "5000_points", "15000_points", "25000_points", "50000_points", "remove_ads", "point_doubler", "solution", "trackback", "skip", "time_extender", "arcade_pack", "time_extender_master", "zen_mode" };
    
	// Use this for initialization
	void Start () {
	
	}

    void OnClick()
    {
        // Every accepted bundle size replaces this value; an unlisted size returns before the
        // value is read.
        int price = 9999999;

        // Blocks clicks for 0.2 seconds. The pending Invoke still turns the collider back on when
        // the method returns early below.
        collider.enabled = false;
        Invoke("coll", 0.2f);
        if (GameObjectHelper.Instance.gameState == GameState.TITLE || GameObjectHelper.Instance.gameState == GameState.CB)
            return;

        if (item == PurchaseItem.Item.SOLUTION)
        {
            if (Amount == 1)
            {
                price = 2500;
            }
            else if(Amount == 3){
                price = 6000;
            }
            else if (Amount == 5)
            {
                price = 7500;
            }
            else
            {
                // Unlisted amounts leave without buying, refreshing texts or saving.
                return;
            }
            // The balance must cover the full price; otherwise only the insufficient-funds popup
            // appears.
            if (GameData.Instance.data.Balance >= price)
            {
                // Classic mode tags the event with a two-digit set and stage. With stageNumber 45
                // and StagePerSets 40 the suffix is 02:06. Arcade mode tags it with the bundle
                // size instead.
                if (GameObjectHelper.Instance.gameMode == GameMode.Classic)
                    GA.API.Design.NewEvent("Item:Purchased:Solution:" + (Mathf.FloorToInt(GameStageController.Instance.stageNumber / GameStageController.Instance.StagePerSets) + 1).ToString("D2") + ":" + ((GameStageController.Instance.stageNumber % 40) + 1).ToString("D2"));
                else
                    GA.API.Design.NewEvent("Item:Purchased:Solution:Arcade:" + Amount.ToString());
                if (!GameObjectHelper.Instance.sound.mute)
                {
                    GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.PurchaseSound);
                }
                GameData.Instance.data.colorSolution += Amount;
                GameData.Instance.data.Balance -= price;

                // The spawned label shows the amount gained at the button and is destroyed after
                // one second.
                GameObject text = Instantiate(GameObjectHelper.Instance.PlusOne, transform.position, Quaternion.identity) as GameObject;
                text.GetComponentInChildren<UILabel>().text = "[ffb628]+" + Amount.ToString();
                Destroy(text, 1f);
            }
            else
            {
                GameObjectHelper.Instance.ShowInsufficientPop(true);
            }
        }
        else if (item == PurchaseItem.Item.TRACKBACK)
        {
            if (Amount == 1)
            {
                price = 500;
            }
            else if (Amount == 5)
            {
                price = 2000;
            }
            else if (Amount == 10)
            {
                price = 3000;
            }
            else
            {
                return;
            }
            if (GameData.Instance.data.Balance >= price)
            {
                if (GameObjectHelper.Instance.gameMode == GameMode.Classic)
                    GA.API.Design.NewEvent("Item:Purchased:Traceback:" + (Mathf.FloorToInt(GameStageController.Instance.stageNumber / GameStageController.Instance.StagePerSets) + 1).ToString("D2") + ":" + ((GameStageController.Instance.stageNumber % 40) + 1).ToString("D2"));           
                else
                    GA.API.Design.NewEvent("Item:Purchased:Traceback:Arcade:" + Amount.ToString());
                if (!GameObjectHelper.Instance.sound.mute)
                {
                    GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.PurchaseSound);
                }
                GameData.Instance.data.trackback += Amount;
                GameData.Instance.data.Balance -= price;

                GameObject text = Instantiate(GameObjectHelper.Instance.PlusOne, transform.position, Quaternion.identity) as GameObject;
                text.GetComponentInChildren<UILabel>().text = "[ffb628]+" + Amount.ToString();
                Destroy(text, 1f);
            }
            else
            {
                GameObjectHelper.Instance.ShowInsufficientPop(true);
            }
        }
        else if (item == PurchaseItem.Item.SKIP)
        {
            if (Amount == 1)
            {
                price = 500;
            }
            else if (Amount == 5)
            {
                price = 1750;
            }
            else if (Amount == 15)
            {
                price = 3000;
            }
            else
            {
                return;
            }
            if (GameData.Instance.data.Balance >= price)
            {
                if (GameObjectHelper.Instance.gameMode == GameMode.Classic)
                    GA.API.Design.NewEvent("Item:Purchased:Skip:" + (Mathf.FloorToInt(GameStageController.Instance.stageNumber / GameStageController.Instance.StagePerSets) + 1).ToString("D2") + ":" + ((GameStageController.Instance.stageNumber % 40) + 1).ToString("D2"));
                else
                    GA.API.Design.NewEvent("Item:Purchased:Skip:Arcade:" + Amount.ToString());
                if (!GameObjectHelper.Instance.sound.mute)
                {
                    GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.PurchaseSound);
                }
                // Skip bundles are credited to skipArcade.
                GameData.Instance.data.skipArcade += Amount;
                GameData.Instance.data.Balance -= price;

                GameObject text = Instantiate(GameObjectHelper.Instance.PlusOne, transform.position, Quaternion.identity) as GameObject;
                text.GetComponentInChildren<UILabel>().text = "[ffb628]+" + Amount.ToString();
                Destroy(text, 1f);
            }
            else
            {
                GameObjectHelper.Instance.ShowInsufficientPop(true);
            }
        }
        else if (item == PurchaseItem.Item.TIME_EXTENDER)
        {
            if (Amount == 1)
            {
                price = 2000;
            }
            else if (Amount == 5)
            {
                price = 7500;
            }
            else if (Amount == 10)
            {
                price = 10000;
            }
            else
            {
                return;
            }
            if (GameData.Instance.data.Balance >= price)
            {
                if (GameObjectHelper.Instance.gameMode == GameMode.Classic)
                    GA.API.Design.NewEvent("Item:Purchased:TimeExtender:" + (Mathf.FloorToInt(GameStageController.Instance.stageNumber / GameStageController.Instance.StagePerSets) + 1).ToString("D2") + ":" + ((GameStageController.Instance.stageNumber % 40) + 1).ToString("D2"));
                else
                    GA.API.Design.NewEvent("Item:Purchased:TimeExtender:Arcade:" + Amount.ToString());
                if (!GameObjectHelper.Instance.sound.mute)
                {
                    GameObjectHelper.Instance.sound.PlayOneShot(GameObjectHelper.Instance.PurchaseSound);
                }
                GameData.Instance.data.timeExtender += Amount;
                GameData.Instance.data.Balance -= price;

                GameObject text = Instantiate(GameObjectHelper.Instance.PlusOne, transform.position, Quaternion.identity) as GameObject;
                text.GetComponentInChildren<UILabel>().text = "[ffb628]+" + Amount.ToString();
                Destroy(text, 1f);
            }
            else
            {
                GameObjectHelper.Instance.ShowInsufficientPop(true);
            }

        }
        else if (item == PurchaseItem.Item.EVENT_ARCADE)
        {
            // The sale source is reported and then reset to Auto, and the sale popup closes before
            // the store purchase starts.
            GA.API.Design.NewEvent("Sale:Clicked:arcade_pack:" + GameObjectHelper.Instance.SaleSource);
            GameObjectHelper.Instance.SaleSource = AdLocation.Auto;
            GameObjectHelper.Instance.ShowSalePop(false);
            GameBilling.purchase(_arr[(int)item]);
            // Store purchases switch the button back on after 0.7 seconds instead of 0.2.
            CancelInvoke("coll");
            Invoke("coll", 0.7f);
        }
        else
        {
            CancelInvoke("coll");
            Invoke("coll", 0.7f);
            GA.API.Design.NewEvent("Store:Clicked:" + _arr[(int)item]);
            GameBilling.purchase(_arr[(int)item]);
        }
        // Also runs after store purchases, though the balance changes only on the paid branches.
        GameObjectHelper.Instance.UpdateItemText();
        GameData.Instance.Save();
    }

    /// <summary>
    /// Switches clicks back on; it is reached only through Invoke by name.
    /// </summary>
    void coll()
    {
        collider.enabled = true;
    }
}
