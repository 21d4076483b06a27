// Stand-in for Prime31 billing (IAP, GoogleIABManager): a store that answers unpaid unless a test approves.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAPProduct {
	public string productId;
	public string title;
	public string price;
}

public static class IAP {
	static bool approveNext;

	// The store answers on a later frame: the manager raises billingSupportedEvent in its first Update.
	public static void init(string key) {
		new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
	}

	public static void requestProductData(string[] iosProductIds, string[] androidSkus, Action<List<IAPProduct>> completionHandler) {
		List<IAPProduct> products = new List<IAPProduct>();
		foreach (string sku in androidSkus) {
			IAPProduct p = new IAPProduct();
			p.productId = sku;
			p.title = sku;
			p.price = "0.99";
			products.Add(p);
		}
		completionHandler(products);
	}

	public static void purchaseNonconsumableProduct(string productId, Action<bool> completionHandler) {
		bool paid = approveNext;
		approveNext = false;
		completionHandler(paid);
	}

	// For tests only: the next purchase succeeds.
	public static void ApproveNextPurchase() {
		approveNext = true;
	}
}

public class GoogleIABManager : MonoBehaviour {
	public static event Action billingSupportedEvent;

	void Update() {
		enabled = false;
		if (billingSupportedEvent != null) billingSupportedEvent();
	}
}
