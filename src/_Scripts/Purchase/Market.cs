/*
 * An IMarket built on the Billing AppStore calls. Requests send the product ID strings of
 * PurchaseManager's available products, and results come back through the handlers. Those mark the
 * purchase data, save it locally, check the unlimited-retries unlock, and report through
 * MessageManager or RestoreFinished. Both purchase handlers use PurchaseManager's pending purchase
 * data and clear it afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Billing;

public class Market : IMarket
{
	private const string PRODUCT_ID_UNLIMITED_RETRIES = "com.pelsatia.ouchcouch.unlimitedretries";

	private bool m_hasStoreProducts;

	#region Properties

	// true once the store has listed the products
	public bool hasStoreProducts
	{
		get { return m_hasStoreProducts; }
	}

	public string productIDUnlimitedRetries
	{
		get { return PRODUCT_ID_UNLIMITED_RETRIES; }
	}

	#endregion

	#region Store Requests

	public void InitStorePurchaseLoad()
	{
		List<string> productIDs = new List<string>();

		foreach (LocalProductIdentifier localID in PurchaseManager.Instance.AvailableProducts)
		{
			productIDs.Add(PurchaseManager.GetProductIDString(localID));
		}

		AppStore.RequestProducts(productIDs.ToArray(), HandleProductsListed);
	}

	public void RestorePurchases()
	{
		AppStore.RestorePurchases(HandlePurchasesRestored);
	}

	public void PurchaseProduct(string productID)
	{
		AppStore.Purchase(productID, HandlePurchaseSucceeded, HandlePurchaseFailed);
	}

	#endregion

	#region Store Results

	private void HandleProductsListed(string[] productIDs)
	{
		// An empty list leaves this false.
		m_hasStoreProducts = productIDs.Length > 0;
		Debug.Log("[Market] Store products listed: " + productIDs.Length);
	}

	private void HandlePurchaseSucceeded(string productID)
	{
		// What was bought is taken from the pending data, not from the returned productID.
		CouchPurchaseData purchaseData = PurchaseManager.Instance.PendingPurchaseData;
		Debug.Log("[Market] Purchase successful: " + productID);

		purchaseData.HandlePurchaseSuccessful();
		PurchaseManager.Instance.SavePurchaseLocally(purchaseData.productID);
		PurchaseManager.Instance.CheckForUnlimitedRetryUnlock(purchaseData);
		PurchaseManager.Instance.DispatchPurchaseAnalytics(purchaseData.productID, purchaseData.price);

		PurchaseManager.Instance.ClearPendingPurchaseData();
		MessageManager.Instance.ClearMessages();
	}

	private void HandlePurchaseFailed(string productID, string error)
	{
		Debug.Log("[Market] Purchase failed: " + productID + " (" + error + ")");

		CouchPurchaseData purchaseData = PurchaseManager.Instance.PendingPurchaseData;

		// The fail callback may be unset.
		if (purchaseData.PurchaseFail != null)
			purchaseData.PurchaseFail();

		MessageManager.Instance.TimedMessage("Purchase failed!\nPlease try again later.", 2f);
		PurchaseManager.Instance.ClearPendingPurchaseData();
	}

	private void HandlePurchasesRestored(string[] productIDs)
	{
		// Unowned products are listed before restore marks anything, so the message can report
		// what changed.
		List<CouchPurchaseData> unpurchased = new List<CouchPurchaseData>();

		foreach (LocalProductIdentifier localID in PurchaseManager.Instance.AvailableProducts)
		{
			CouchPurchaseData purchaseData = PurchaseManager.Instance.LocalPurchaseData[localID];

			if (!purchaseData.isPurchased)
				unpurchased.Add(purchaseData);
		}

		foreach (string productID in productIDs)
		{
			CouchPurchaseData purchaseData = FindPurchaseData(productID);

			// Unknown IDs and owned products are skipped, so an ID repeated in the list counts
			// once.
			if (purchaseData == null || purchaseData.isPurchased)
				continue;

			purchaseData.HandlePurchaseSuccessful();
			PurchaseManager.Instance.SavePurchaseLocally(purchaseData.productID);
			PurchaseManager.Instance.CheckForUnlimitedRetryUnlock(purchaseData);
		}

		// what was unlocked: the owned products, and the unlimited retries a couch brings
		List<string> restoredNames = new List<string>();

		foreach (CouchPurchaseData purchaseData in unpurchased)
		{
			if (purchaseData.isPurchased)
				restoredNames.Add(purchaseData.productName);
		}

		string message;

		// With two products restored the message reads "Purchases restored:" followed by each name
		// on its own line.
		if (restoredNames.Count > 0)
			message = "Purchases restored:\n" + string.Join("\n", restoredNames.ToArray());
		else
			message = "No purchases to restore.";

		Debug.Log("[Market] Restore finished: " + restoredNames.Count + " restored");

		CouchGameManager.Instance.RestoreFinished(message);
	}

	#endregion

	/// <summary>
	/// A linear search over the available products by ID string; it returns null when none match.
	/// </summary>
	private CouchPurchaseData FindPurchaseData(string productID)
	{
		foreach (LocalProductIdentifier localID in PurchaseManager.Instance.AvailableProducts)
		{
			if (PurchaseManager.GetProductIDString(localID) == productID)
				return PurchaseManager.Instance.LocalPurchaseData[localID];
		}
		return null;
	}
}
