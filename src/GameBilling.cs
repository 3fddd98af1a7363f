using UnityEngine;
using UnionAssets.FLE;

/// <summary>
/// Google Play billing for the store's products: grants a product only when its purchase comes
/// back paid.
/// </summary>
public static class GameBilling {

	public static bool isInited = false;

	private static bool isRestorePending = false;

	public static void init() {
		listen(AndroidInAppPurchaseManager.ON_BILLING_SETUP_FINISHED, OnBillingConnected);
		listen(AndroidInAppPurchaseManager.ON_RETRIEVE_PRODUC_FINISHED, OnRetrieveProductsFinished);
		listen(AndroidInAppPurchaseManager.ON_PRODUCT_PURCHASED, OnProductPurchased);
		listen(AndroidInAppPurchaseManager.ON_PRODUCT_CONSUMED, OnProductConsumed);
		AndroidInAppPurchaseManager.instance.loadStore();
	}

	// Removing first keeps one listener each when init runs again before the connection ends.
	private static void listen(string name, System.Action<CEvent> handler) {
		AndroidInAppPurchaseManager.instance.removeEventListener(name, handler);
		AndroidInAppPurchaseManager.instance.addEventListener(name, handler);
	}

	public static void purchase(string sku) {
		AndroidInAppPurchaseManager.instance.purchase(sku);
	}

	/// <summary>
	/// Grants again every owned product still in the inventory; restore before the connection
	/// ends waits for it.
	/// </summary>
	public static void restore() {
		if(isInited) {
			AndroidInAppPurchaseManager.instance.retrieveProducDetails();
		} else {
			isRestorePending = true;
		}
	}

	private static void OnBillingConnected(CEvent e) {
		BillingResult result = e.data as BillingResult;
		isInited = result.isSuccess;
		if(isInited && isRestorePending) {
			isRestorePending = false;
			AndroidInAppPurchaseManager.instance.retrieveProducDetails();
		}
	}

	private static void OnRetrieveProductsFinished(CEvent e) {
		BillingResult result = e.data as BillingResult;
		if(result.isSuccess) {
			foreach(GooglePurchaseTemplate p in AndroidInAppPurchaseManager.instance.inventory.purchases) {
				OnPaid(p.SKU);
			}
		}
	}

	private static void OnProductPurchased(CEvent e) {
		BillingResult result = e.data as BillingResult;
		if(result.isSuccess) {
			OnPaid(result.purchase.SKU);
		} else {
			GameObjectHelper.Instance.ErrorLho("Purchase failed: " + result.message);
		}
	}

	// Points and the arcade pack are consumed so they can be bought again, and granted once the
	// consumption succeeds.
	private static void OnPaid(string sku) {
		if(sku.EndsWith("_points") || sku == "arcade_pack") {
			AndroidInAppPurchaseManager.instance.consume(sku);
		} else {
			grant(sku);
		}
	}

	private static void OnProductConsumed(CEvent e) {
		BillingResult result = e.data as BillingResult;
		if(result.isSuccess) {
			grant(result.purchase.SKU);
		}
	}

	private static void grant(string sku) {
		GameData.GameDataModel data = GameData.Instance.data;
		switch(sku) {
		case "5000_points": data.Balance += 5000; break;
		case "15000_points": data.Balance += 15000; break;
		case "25000_points": data.Balance += 25000; break;
		case "50000_points": data.Balance += 50000; break;
		case "remove_ads":
			data.showAdvertisement = 0;
			GameObjectHelper.Instance.NoAdsOwned();
			break;
		case "point_doubler":
			data.pointDoubler = 1;
			GameObjectHelper.Instance.DoublerOwned();
			break;
		case "time_extender_master":
			data.timeExtenderMaster = 1;
			GameObjectHelper.Instance.TimeExtenderMasterOwned();
			Achievement.Unlock(25);
			break;
		case "zen_mode":
			data.zenMode = 1;
			GameObjectHelper.Instance.ZenOwned();
			Achievement.Unlock(40);
			break;
		case "arcade_pack":
			GameData.Instance.isArcadeSale = 2;
			PlayerPrefs.SetInt("isArcadeSale", 2);
			GameObjectHelper.Instance.SaleIcon.GetComponent<UIPanel>().alpha = 0;
			GameObjectHelper.Instance.SaleIcon2.GetComponent<UIPanel>().alpha = 0;
			Achievement.Unlock(24);
			// The pack's contents are not in the code: one of each item the offer follows
			// (solution, skip, time extender).
			data.colorSolution += 1;
			data.skipArcade += 1;
			data.timeExtender += 1;
			break;
		default: return;
		}
		GameObjectHelper.Instance.UpdateItemText();
		GameData.Instance.Save();
	}
}
