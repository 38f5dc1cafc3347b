/*
 * Singleton that owns the product catalogue. It holds the fixed list of available products, the
 * CouchPurchaseData assets loaded for them, and a PlayerPrefs integer whose bit n records that the
 * product with enum value n is owned. Init must run before LocalPurchaseData is read: it loads the
 * assets, replays the saved bits into each asset's purchased flag, then starts the store load if
 * the network is reachable. Purchase requests either complete at once in the editor or go to the
 * IMarket instance, with the requested asset kept as pending.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public sealed class PurchaseManager
{
	static string SAVED_PURCHASES_KEY = "pc_loadletter";

	/// <summary>
	/// Created when the type is first used, which also runs the PlayerPrefs seeding in the
	/// constructor.
	/// </summary>
	private static readonly PurchaseManager _instance = new PurchaseManager();
	public static PurchaseManager Instance
	{
		get
		{
			return _instance;
		}
	}

	private static readonly IMarket _market = new Market();

	private List<LocalProductIdentifier> m_availableProducts;
	public List<LocalProductIdentifier> AvailableProducts { get { return m_availableProducts; } }

	private Dictionary<LocalProductIdentifier, CouchPurchaseData> m_localPurchaseData;
	public Dictionary<LocalProductIdentifier, CouchPurchaseData> LocalPurchaseData { get { return m_localPurchaseData; } }

	private CouchPurchaseData m_pendingPurchaseData;
	// returns true only when we have been able to contact the store and get the prices etc
	public bool HasStoreProducts { get { return _market.hasStoreProducts; } }
	
	/// <summary>
	/// Raised when unlimited retries become owned, whether bought directly or granted along with
	/// another purchase.
	/// </summary>
	public event Action SetInfiniteRetries;
	public Action LocalPurchaseDataLoaded;

	public CouchPurchaseData PendingPurchaseData
	{
		get
		{
			return m_pendingPurchaseData;
		}
	}

	public static string GetProductIDString(LocalProductIdentifier identifier)
	{
		switch (identifier)
		{
		case LocalProductIdentifier.BIG_RED:
			return "com.pelsatia.ouchcouch.couchbigred";
		case LocalProductIdentifier.SUPER_COUCH:
			return "com.pelsatia.ouchcouch.couch.supercouch";
		case LocalProductIdentifier.DIRTY_PIG:
			return "com.pelsatia.ouchcouch.couch.dirtypig";
		case LocalProductIdentifier.UNLIMITED_RETRIES:
			return _market.productIDUnlimitedRetries;
		case LocalProductIdentifier.GREEN_COUCH:
			return "com.pelsatia.ouchcouch.couch.greencouch";
		default:
			return "com.something.went.wrong";
		}

	}

	/// <summary>
	/// GREEN_COUCH has a product ID string but is not added here, so Init skips its asset and the
	/// buy screen does not list it.
	/// </summary>
	private PurchaseManager()
	{
		m_availableProducts = new List<LocalProductIdentifier>();
		m_availableProducts.Add(LocalProductIdentifier.BIG_RED);
		m_availableProducts.Add(LocalProductIdentifier.SUPER_COUCH);
		m_availableProducts.Add(LocalProductIdentifier.DIRTY_PIG);
		m_availableProducts.Add(LocalProductIdentifier.UNLIMITED_RETRIES);

		if (PlayerPrefs.HasKey (SAVED_PURCHASES_KEY) == false)
		{
			PlayerPrefs.SetInt(SAVED_PURCHASES_KEY, 1); // Seed with initial product that doesn't require unlocking (Big Red)
			PlayerPrefs.Save();
		}
	}

	public void Init()
	{
		m_localPurchaseData = new Dictionary<LocalProductIdentifier, CouchPurchaseData>();
		// Every asset under a Resources "Purchase" folder is cast to CouchPurchaseData, so any
		// other asset type there throws. Assets for products outside m_availableProducts are
		// skipped, and two assets with the same productID make Dictionary.Add throw.
		UnityEngine.Object [] purchaseDataArray = Resources.LoadAll("Purchase");
		foreach(UnityEngine.Object obj in purchaseDataArray)
		{
            CouchPurchaseData PD = (CouchPurchaseData)obj;
            if(m_availableProducts.IndexOf(PD.productID) != -1)
            {
                 m_localPurchaseData.Add(PD.productID, PD);
            }
		}

		CheckForCompletedPurchases();
		
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			InitStorePurchaseLoad();
		}
	}

	/// <summary>
	/// Reads bit n of the saved integer for each available product whose enum value is n; a saved
	/// value of 9 (binary 1001) marks the products with values 0 and 3 as owned.
	/// LocalPurchaseDataLoaded is invoked only after all the flags are set.
	/// </summary>
	void CheckForCompletedPurchases()
	{
		int completedPurchases = PlayerPrefs.GetInt(SAVED_PURCHASES_KEY);

		foreach (LocalProductIdentifier id in m_availableProducts)
		{
			int i = (int)id;
			int didUnlock = (completedPurchases >> i) & 1;

			if (didUnlock == 1)
			{
				m_localPurchaseData[(LocalProductIdentifier)i].HandlePurchaseSuccessful();
			}
		}
		LocalPurchaseDataLoaded();
	}

	public void InitStorePurchaseLoad()
	{
		_market.InitStorePurchaseLoad();
	}

	public void RestorePurchases()
	{
		_market.RestorePurchases();
	}

	/// <summary>
	/// Stores the request as pending, readable through PendingPurchaseData until
	/// ClearPendingPurchaseData or a failed network check clears it.
	/// </summary>
	public void RequestPurchaseProduct(CouchPurchaseData couchPurchaseData)
	{
		m_pendingPurchaseData = couchPurchaseData;

		// In the editor no store is contacted: the purchase succeeds at once, which runs the
		// asset's success callback, grants unlimited retries and saves the owned bit.
		if (Application.isEditor)
		{
			m_pendingPurchaseData.HandlePurchaseSuccessful();
			CheckForUnlimitedRetryUnlock(m_pendingPurchaseData);

			int completedPurchases = PlayerPrefs.GetInt (SAVED_PURCHASES_KEY);
			// Masking the enum value to 0–31 keeps the shift inside an int; a product with value 3
			// ORs in 8.
			completedPurchases |= 1 << ((int)couchPurchaseData.productID & 0x1f);
			PlayerPrefs.SetInt(SAVED_PURCHASES_KEY, completedPurchases);
			PlayerPrefs.Save();
		}
		else
		{
            Debug.Log("[RequestPurchaseProduct]: " + m_pendingPurchaseData.productID);
            
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				MessageManager.Instance.Message("No network available!\nTry again later.");
				m_pendingPurchaseData = null;
			}
			else
			{
                Debug.Log("[RequestPurchaseProduct]: isPurchased " + m_pendingPurchaseData.isPurchased + " | " + m_pendingPurchaseData.productID + " | " + GetProductIDString(m_pendingPurchaseData.productID));
                
				MessageManager.Instance.Message("Connecting to App Store...");

				// Buying needs the store product data loaded by InitStorePurchaseLoad; without it,
				// only an error message is shown and nothing is bought.
				if (HasStoreProducts)
				{
					_market.PurchaseProduct(GetProductIDString(m_pendingPurchaseData.productID));
				}
				else
				{
					Debug.LogError("Unable to locate store products!");
					MessageManager.Instance.TimedMessage("Unable to locate store products!", 2f);
				}
			}
		}
	}

	public void ClearPendingPurchaseData()
	{
		m_pendingPurchaseData = null;
	}

	public void SavePurchaseLocally(LocalProductIdentifier productID)
	{
		int completedPurchases = PlayerPrefs.GetInt(SAVED_PURCHASES_KEY);
		completedPurchases |= 1 << ((int)productID & 0x1f);
		PlayerPrefs.SetInt(SAVED_PURCHASES_KEY, completedPurchases);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Keeps only digits and dots from the display price and reports the result as a whole number.
	/// "$5" becomes 5, and any text int.TryParse rejects, such as an empty result, reports 0.
	/// </summary>
	public void DispatchPurchaseAnalytics(LocalProductIdentifier productID, string price)
	{
		string priceValue = string.Empty;

		for (int i = 0; i < price.Length; i++)
		{
			if (price[i] == '.' ||
				price[i] == '0' ||
				price[i] == '1' ||
				price[i] == '2' ||
				price[i] == '3' ||
				price[i] == '4' ||
				price[i] == '5' ||
				price[i] == '6' ||
				price[i] == '7' ||
				price[i] == '8' ||
				price[i] == '9')
			{
				priceValue += price[i];
			}
		}

		int result = 0;
		if (!int.TryParse(priceValue, out result))
		{
			result = 0;
		}

		AnalyticsManager.instance.PurchaseFunnelSuccess(productID.ToString(), result);
	}

	/// <summary>
	/// Any purchase grants unlimited retries. Buying another product also marks UNLIMITED_RETRIES
	/// owned and saves it, but only if it is not already owned, so SetInfiniteRetries is raised
	/// once for that grant.
	/// </summary>
	public void CheckForUnlimitedRetryUnlock(CouchPurchaseData couchPurchaseData)
	{
		if (couchPurchaseData.productID == LocalProductIdentifier.UNLIMITED_RETRIES)
		{
			SetInfiniteRetries();
		}
		else
		{
			CouchPurchaseData data = PurchaseManager.Instance.LocalPurchaseData[LocalProductIdentifier.UNLIMITED_RETRIES];
			if (data.isPurchased == false)
			{
				data.HandlePurchaseSuccessful();
				SavePurchaseLocally(data.productID);
				SetInfiniteRetries();
			}
		}
	}
}
