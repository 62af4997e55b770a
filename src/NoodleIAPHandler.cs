/*
 * Connects the unlock screen to Google Play billing for two products: a one-time full unlock
 * ("funlock") and a consumable undo pack ("undopurchase"). Start subscribes handlers to the
 * billing events and starts billing. Once billing reports supported, the inventory is queried, and
 * the query result restores an owned unlock, fills in prices and enables the buttons on the shared
 * UnlockManager. An undo purchase, whether new or found in inventory, is consumed first. Undos are
 * credited only in the consume-success handler, once per completed consume.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class NoodleIAPHandler : MonoBehaviour
{
	public UnlockManager um;
	
	private bool initialized = false;
	public static NoodleIAPHandler instance;

	// Use this for initialization
	void Start ()
	{
		instance = this;

		GoogleIABManager.billingSupportedEvent += onBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += onBillingNotSupported;

		GoogleIAB.init ("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		
		GoogleIABManager.queryInventorySucceededEvent += onQuery;
		GoogleIABManager.queryInventoryFailedEvent += failQuery;
		
		GoogleIABManager.purchaseSucceededEvent += onPurchaseSuccess;
		GoogleIABManager.purchaseFailedEvent += onPurchaseFail;
		
		GoogleIABManager.consumePurchaseSucceededEvent += onConsumeSuccess;
		GoogleIABManager.consumePurchaseFailedEvent += onConsumeFail;
	}
	
	public void restore()
	{
		// Runs the same query as onBillingSupported, so onQuery applies any owned unlock again and
		// consumes any leftover undo purchase.
		GoogleIAB.queryInventory (new string[]{"undopurchase", "funlock"});
	}
	
	public void buyUnlock ()
	{
		GoogleIAB.purchaseProduct ("funlock");
	}
	
	public void buyUndo ()
	{
		Debug.Log ("buy undo");
		GoogleIAB.purchaseProduct ("undopurchase");
	}
	
	private void onBillingSupported ()
	{
		initialized = true;
		um.ready = true;
		// The product list must match the ids checked in onQuery, or that product gets no price
		// and its button stays unchanged.
		GoogleIAB.queryInventory (new string[]{"undopurchase", "funlock"});
	}
	
	private void onBillingNotSupported (string s)
	{
		Debug.Log ("onBillingNotSupported: " + s);
	}

	private void onQuery (List<GooglePurchase> ps, List<GoogleSkuInfo> skus)
	{
		Debug.Log ("Query success");
		foreach (GooglePurchase p in ps) {
			Debug.Log ("P: " + p.ToString ());
			if (p.productId == "undopurchase") {
				GoogleIAB.consumeProduct ("undopurchase");
			} else if (p.productId == "funlock") {
				// A restored unlock passes false for both flags, while a fresh purchase in
				// onPurchaseSuccess passes true; UnlockManager decides what the flags change.
				um.unlockContent (false, false);
			}
		}
		foreach (GoogleSkuInfo sku in skus) {
			Debug.Log ("Skus: " + sku.ToString ());
			if (sku.productId == "undopurchase") {
				um.UndoCost.text = "• +100 Undos // <#94B77B>" + sku.price;
				um.undoButton.enable ();
			} else if (sku.productId == "funlock") {
				Debug.Log ("unlock all features");
				um.FullCost.text = "• Unlock Full Features // <#94B77B>" + sku.price;
				um.fullButton.enable ();
			}
		}
		// The restore button is enabled only after a successful query; a failed query just hides
		// the idler.
		um.restoreButton.enable ();
		um.restoreButtonText.text = "• Restore Unlock";
		um.restoreButton.enabled = true;
		um.idler.hide ();
	}
	
	private void failQuery (string a)
	{ 
		um.idler.hide ();
		Debug.Log ("Fail: " + a);
	}
	
	private void purchaseUnlock()
	{
		GoogleIAB.purchaseProduct ("funlock");
	}
	
	private void onPurchaseSuccess (GooglePurchase p)
	{
		Debug.Log ("purchase success");

		if (p.productId == "undopurchase") {
			Debug.Log ("undopurchase success");
			// The undo pack is not credited here; onConsumeSuccess adds the undos once the consume
			// succeeds.
			GoogleIAB.consumeProduct ("undopurchase");
		} else if (p.productId == "funlock") {
			um.unlockContent (true, true);
		}
	}
	
	private void onPurchaseFail (string s, int i)
	{
		um.idler.hide ();
		Debug.Log ("Purchase failed");
		Debug.Log ("s: " + s);
		Debug.Log ("i: " + i);
	}
	
	private void onConsumeSuccess (GooglePurchase p)
	{
		Debug.Log ("onConsumeSuccess");
		if (p.productId == "undopurchase") {
			Debug.Log ("onConsumeSuccess undopurchase");
			// The only place undos are granted, so a failed consume grants none.
			um.addUndos ();
		}
	}
	
	private void onConsumeFail (string s)
	{
		Debug.Log ("onConsumeFail: " + s);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
