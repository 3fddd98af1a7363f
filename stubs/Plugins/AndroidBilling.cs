// Stand-in for Android Native billing: connects, lists no purchase, every purchase comes back unpaid; only MarkPaidForTest changes that.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchaseTemplate {
	public string orderId;
	public string packageName;
	public string SKU;
	public string developerPayload;
	public string signature;
	public string token;
	public long time;
	public string originalJson;
}

public class BillingResult {
	public int response; // 0 OK, 1 USER_CANCELED, 7 ITEM_ALREADY_OWNED, 8 ITEM_NOT_OWNED
	public string message;
	public GooglePurchaseTemplate purchase;

	public bool isSuccess { get { return response == 0; } }
	public bool isFailure { get { return response != 0; } }
}

public class AndroidInventory {
	public readonly List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();

	public bool IsProductPurchased(string SKU) { return GetPurchaseDetails(SKU) != null; }
	public GooglePurchaseTemplate GetPurchaseDetails(string SKU) { return purchases.Find(p => p.SKU == SKU); }
}

// Events carry a BillingResult in CEvent.data.
public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager> {
	public const string ON_BILLING_SETUP_FINISHED = "on_billing_setup_finished";
	public const string ON_RETRIEVE_PRODUC_FINISHED = "on_retrieve_produc_finised";
	public const string ON_PRODUCT_PURCHASED = "on_product_purchased";
	public const string ON_PRODUCT_CONSUMED = "on_product_consumed";

	public readonly AndroidInventory inventory = new AndroidInventory();
	public bool IsConnected { get; private set; }
	readonly HashSet<string> paid = new HashSet<string>();
	int orders;

	public void addProduct(string SKU) { }

	/// <summary>
	/// The key is ignored and setup always succeeds here. The plugin connects to Google Play's
	/// billing service and can report a failure.
	/// </summary>
	public void loadStore(string base64EncodedPublicKey = null) {
		PluginStubs.Later(() => {
			IsConnected = true;
			dispatch(ON_BILLING_SETUP_FINISHED, new BillingResult { message = "Setup successful." });
		});
	}

	public void retrieveProducDetails() {
		// Nothing is fetched here, so the inventory holds only purchases made through this stub
		// while it runs.
		PluginStubs.Later(() => dispatch(ON_RETRIEVE_PRODUC_FINISHED, new BillingResult { message = "Inventory loaded." }));
	}

	public void purchase(string SKU, string developerPayload = "") {
		PluginStubs.Later(() => {
			BillingResult r;
			if (inventory.IsProductPurchased(SKU)) {
				r = new BillingResult { response = 7, message = "Item already owned." };
			} else if (!paid.Remove(SKU)) {
				r = new BillingResult { response = 1, message = "Not paid: no payment can be made here." };
			} else {
				orders++;
				long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				GooglePurchaseTemplate p = new GooglePurchaseTemplate {
					orderId = "local." + orders, SKU = SKU, developerPayload = developerPayload,
					signature = "", token = "token." + orders, time = now
				};
				p.originalJson = "{\"orderId\":\"" + p.orderId + "\",\"productId\":\"" + SKU + "\",\"purchaseTime\":" + now + ",\"purchaseToken\":\"" + p.token + "\"}";
				inventory.purchases.Add(p);
				r = new BillingResult { message = "Purchase successful.", purchase = p };
			}
			Debug.Log("[Billing] purchase " + SKU + ": " + r.message);
			dispatch(ON_PRODUCT_PURCHASED, r);
		});
	}

	public void consume(string SKU) {
		PluginStubs.Later(() => {
			GooglePurchaseTemplate p = inventory.GetPurchaseDetails(SKU);
			inventory.purchases.Remove(p);
			dispatch(ON_PRODUCT_CONSUMED, p == null ? new BillingResult { response = 8, message = "Item not owned." }
				: new BillingResult { message = "Successful consume of sku " + SKU, purchase = p });
		});
	}

	// For tests only: the next purchase of this SKU is paid and the product becomes owned.
	public void MarkPaidForTest(string SKU) { paid.Add(SKU); }
}
