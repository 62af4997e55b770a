// Stand-in for Prime31's Google In-App Billing plug-in: nothing is paid for unless a test marks it bought.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31 {
	public static class GoogleIAB {
		private static HashSet<string> bought = new HashSet<string> ();

		static GoogleIAB () {
			EngineLoop.resetting += bought.Clear;
		}

		// Tests only: marks a product paid for on this account.
		public static void markBought (string productId) {
			bought.Add (productId);
		}

		public static void init (string publicKey) {
			Debug.Log ("[Billing] connected");
			EngineLoop.Post (() => GoogleIABManager.billingSupportedEvent?.Invoke ());
		}

		public static void queryInventory (string[] skus) {
			List<GooglePurchase> purchases = bought.Select (id => new GooglePurchase (id)).ToList ();
			List<GoogleSkuInfo> skuInfos = skus.Select (id => new GoogleSkuInfo (id, "$0.99")).ToList ();
			EngineLoop.Post (() => GoogleIABManager.queryInventorySucceededEvent?.Invoke (purchases, skuInfos));
		}

		public static void purchaseProduct (string sku) {
			Debug.Log ("[Billing] purchase of " + sku + " asked");
			if (bought.Contains (sku)) {
				EngineLoop.Post (() => GoogleIABManager.purchaseSucceededEvent?.Invoke (new GooglePurchase (sku)));
			} else {
				EngineLoop.Post (() => GoogleIABManager.purchaseFailedEvent?.Invoke ("User canceled: " + sku + " not paid", 1));
			}
		}

		public static void consumeProduct (string sku) {
			if (bought.Remove (sku)) {
				Debug.Log ("[Billing] " + sku + " consumed");
				EngineLoop.Post (() => GoogleIABManager.consumePurchaseSucceededEvent?.Invoke (new GooglePurchase (sku)));
			} else {
				EngineLoop.Post (() => GoogleIABManager.consumePurchaseFailedEvent?.Invoke ("Item not owned: " + sku));
			}
		}
	}

	public static class GoogleIABManager {
		public static Action billingSupportedEvent;
		public static Action<string> billingNotSupportedEvent;
		public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static Action<string> queryInventoryFailedEvent;
		public static Action<GooglePurchase> purchaseSucceededEvent;
		public static Action<string, int> purchaseFailedEvent;
		public static Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static Action<string> consumePurchaseFailedEvent;

		static GoogleIABManager () {
			EngineLoop.resetting += () => {
				billingSupportedEvent = null;
				billingNotSupportedEvent = null;
				queryInventorySucceededEvent = null;
				queryInventoryFailedEvent = null;
				purchaseSucceededEvent = null;
				purchaseFailedEvent = null;
				consumePurchaseSucceededEvent = null;
				consumePurchaseFailedEvent = null;
			};
		}
	}

	public class GooglePurchase {
		public string productId;

		public GooglePurchase (string productId) {
			this.productId = productId;
		}

		public override string ToString () {
			return "<GooglePurchase> productId: " + productId;
		}
	}

	public class GoogleSkuInfo {
		public string productId;
		public string price;

		public GoogleSkuInfo (string productId, string price) {
			this.productId = productId;
			this.price = price;
		}

		public override string ToString () {
			return "<GoogleSkuInfo> productId: " + productId + ", price: " + price;
		}
	}
}
