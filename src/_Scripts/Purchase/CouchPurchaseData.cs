/*
 * Asset describing one purchasable couch, with its display text, price string and lives, plus a
 * purchased flag that only HandlePurchaseSuccessful sets, which then notifies
 * PurchaseSuccessCallback.
 */
using UnityEngine;
using System;

public class CouchPurchaseData : ScriptableObject
{
	public Action<CouchPurchaseData> PurchaseSuccessCallback;
	public Action PurchaseFail;
	public PurchasePreview preview;
	public PlayerCouch gameCouch;

	public LocalProductIdentifier productID;
	public string productName;
	public string description;
	public string price;
	public int lives;

	public bool isPurchased { get; private set; }

	public void HandlePurchaseSuccessful()
	{
		isPurchased = true;

		if (PurchaseSuccessCallback != null) 
			PurchaseSuccessCallback(this);
	}
}
