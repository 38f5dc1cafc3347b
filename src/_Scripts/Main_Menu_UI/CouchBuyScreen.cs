/*
 * Drives the couch purchase menu, where a ring of CouchBuyContainer objects shows the displayable
 * products. When there are fewer products than containers the products repeat, and the selected
 * product is kept at slot SELECTED_SLOT_INDEX by shifting every container's product index.
 * Selecting a product shows either its purchase details or a start prompt, and the SELECT action
 * then starts the game or asks PurchaseManager to buy the product. Purchase results come back
 * through callbacks set on each unpurchased CouchPurchaseData, and MessageManager and cooldown
 * events are subscribed in Enable(true) and removed in Enable(false).
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CouchBuyScreen : CouchGameScreen
{
	/// <summary>
	/// Slot that the selected container is rotated into; HandleContainerSelected measures every
	/// shift from it.
	/// </summary>
	public const int SELECTED_SLOT_INDEX = 3;

	[HideInInspector] public CouchPurchaseData selectedCouchData;
	public CouchBuyContainer[] containers;
	public Transform[] slots;
	public UIPanel purchaseUI;
	public UITexture leftArea;
	public UIButton startArea;
	public UILabel titleText;
	public UILabel descriptionText;
	public UILabel priceText;
	public UILabel tapToBuyText;
	public UILabel unlockText;
	public UILabel coolDownText;
	public UILabel tapToStartText;
    public UITexture ouyaButtonIconCouchSelect;
    public UITexture ouyaButtonIconCouchBuy;

	/// <summary>
	/// Position of the selected product in m_displayableProductIDs, stepped by the PREVIOUS and
	/// NEXT actions in Update.
	/// </summary>
	private int m_currentProductIndex;
	/// <summary>
	/// Products in the order they appear on the ring.
	/// </summary>
	private List<LocalProductIdentifier> m_displayableProductIDs;
	/// <summary>
	/// Bit flags of DisableType values, passed into EnableObject for the start area.
	/// </summary>
	private int m_startAreaDisableTypes;

	private enum DisableType
	{
		MISC = 1,
		COOLDOWN = 2,
	}

	public override void Initialize()
	{
		base.Initialize();

		// The labels collected here are hidden together by HandleMessage and by Enable(false).
		m_screenText = new List<UILabel>();
		m_screenText.Add(titleText);
		m_screenText.Add(descriptionText);
		m_screenText.Add(priceText);
		m_screenText.Add(tapToBuyText);
		m_screenText.Add(unlockText);
		m_screenText.Add(coolDownText);
		m_screenText.Add(tapToStartText);

		ResizeUI(purchaseUI.transform);

		PopulateProducts();

		tapToBuyText.text = "Press O To Buy";
	}

	/// <summary>
	/// Rebuilds the displayable list from PurchaseManager.AvailableProducts, then gives container i
	/// the product at index i modulo the list size; with 7 containers and 3 products, the
	/// containers get indices 0,1,2,0,1,2,0.
	/// </summary>
	private void PopulateProducts()
	{
        if (m_displayableProductIDs != null) m_displayableProductIDs.Clear();
		m_displayableProductIDs = new List<LocalProductIdentifier>();

		foreach (LocalProductIdentifier productID in PurchaseManager.Instance.AvailableProducts)
		{
			// UNLIMITED_RETRIES is listed only while it is unpurchased; every other available
			// product is always listed.
			if ((productID == LocalProductIdentifier.UNLIMITED_RETRIES) && 
				!PurchaseManager.Instance.LocalPurchaseData[productID].isPurchased)
			{
				m_displayableProductIDs.Add(productID);
			}
			else if (productID != LocalProductIdentifier.UNLIMITED_RETRIES)
			{
				m_displayableProductIDs.Add(productID);
			}
		}

		for (int i = 0; i < containers.Length; i++)
		{
			CouchPurchaseData purchaseData = PurchaseManager.Instance.LocalPurchaseData[m_displayableProductIDs[i % m_displayableProductIDs.Count]];

			// Only unpurchased products get the success and failure handlers, so buying one of
			// them reports back to this screen.
			if (!purchaseData.isPurchased)
			{
				purchaseData.PurchaseSuccessCallback = HandlePurchaseSuccess;
				purchaseData.PurchaseFail = HandlePurchaseFail;
			}

			containers[i].slots = slots;
			containers[i].slotIndex = i;
			containers[i].productIndex = i % m_displayableProductIDs.Count; // product index - wrap around if we don't have enough
			containers[i].Selected = HandleContainerSelected;
			containers[i].UpdateData(purchaseData);
		}
	}

	/// <summary>
	/// Stores the selection and updates the text panel before any rotation, so the panel matches
	/// the product even when it is already in the centre slot.
	/// </summary>
	private void HandleContainerSelected(CouchBuyContainer selectedContainer)
	{
		selectedCouchData = selectedContainer.purchaseData;
		m_currentProductIndex = m_displayableProductIDs.IndexOf(selectedCouchData.productID);

		if (selectedCouchData.isPurchased)
		{
			ShowReadyToStart();
		}
		else
		{
			ShowPurchaseInfo(selectedCouchData);
		}
		// delta is how far the ring must turn; each container's product index moves by -delta and
		// is wrapped once. With 4 products, selecting slot 5 gives delta -2, so a container
		// holding index 3 moves to 5, which wraps to 1.
		int delta = SELECTED_SLOT_INDEX - selectedContainer.slotIndex;
		if (delta == 0) return;

		for (int i = 0; i < containers.Length; i++)
		{
			int productIndex = containers[i].productIndex - delta;
			
			if (productIndex < 0)
				productIndex = m_displayableProductIDs.Count + productIndex;
			else if (productIndex >= m_displayableProductIDs.Count)
				productIndex = productIndex - m_displayableProductIDs.Count;
			
			CouchPurchaseData purchaseData = PurchaseManager.Instance.LocalPurchaseData[m_displayableProductIDs[productIndex]];
			containers[i].productIndex = productIndex;
			containers[i].UpdateData(purchaseData, delta);
		}
	}

	/// <summary>
	/// Selects the first container, scanning from slot 0, that holds the product. Products repeat
	/// across containers, so the scan direction decides which copy is chosen and therefore which
	/// way the ring turns. If no container holds the product, nothing changes.
	/// </summary>
	private void ForceForwardSelection(LocalProductIdentifier productID)
	{
		for (int i = 0; i < containers.Length; i++)
		{
			if (containers[i].purchaseData.productID == productID)
			{
				HandleContainerSelected(containers[i]);
				break;
			}
		}
	}

	/// <summary>
	/// Like ForceForwardSelection, but scans from the last slot, so the highest-numbered copy of
	/// the product is chosen.
	/// </summary>
	private void ForceBackwardSelection(LocalProductIdentifier productID)
	{
		for (int i = containers.Length - 1; i > -1; i--)
		{
			if (containers[i].purchaseData.productID == productID)
			{
				HandleContainerSelected(containers[i]);
				break;
			}
		}
	}

	private void ShowTapToStart(bool show)
	{
		tapToStartText.gameObject.SetActive(show);
        ouyaButtonIconCouchSelect.gameObject.SetActive(show);
	}

	private void ShowTapToPurchase(bool show)
	{
		tapToBuyText.gameObject.SetActive(show);
        ouyaButtonIconCouchBuy.gameObject.SetActive(show);
	}

	/// <summary>
	/// Switches the panel to the start prompt; of the screen's labels, only the tap-to-start text
	/// and its icon stay visible.
	/// </summary>
	private void ShowReadyToStart()
	{
		tapToStartText.text = "Press O To Start\nWith " + selectedCouchData.productName;

		ShowTapToStart(true);
		
		titleText.gameObject.SetActive(false);
		descriptionText.gameObject.SetActive(false);
		priceText.gameObject.SetActive(false);
		ShowTapToPurchase(false);
		unlockText.gameObject.SetActive(false);
		coolDownText.gameObject.SetActive(false);	// disable this always when the player is ready to play
	}

	private void ShowPurchaseInfo(CouchPurchaseData purchaseData)
	{
		titleText.text = purchaseData.productName;
		titleText.gameObject.SetActive(true);
		descriptionText.text = purchaseData.description;
		descriptionText.gameObject.SetActive(true);
		priceText.text = purchaseData.price;
		priceText.gameObject.SetActive(true);
		// The unlock hint is hidden once unlimited retries are owned, or when the product shown is
		// unlimited retries itself.
		if (PurchaseManager.Instance.LocalPurchaseData[LocalProductIdentifier.UNLIMITED_RETRIES].isPurchased ||
			purchaseData.productID == LocalProductIdentifier.UNLIMITED_RETRIES)
		{
			unlockText.gameObject.SetActive(false);
		}
		else
		{
			unlockText.gameObject.SetActive(true);
		}
		
		ShowTapToStart(false);
		ShowTapToPurchase(true);
		
		// This method only turns the cooldown label on; Enable and HandleCoolDownComplete are the
		// places that hide it.
		if (CouchGameManager.Instance.CoolDownTime > 0f)
		{
			coolDownText.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// While a message is visible, a press only dismisses it. Otherwise an owned product starts the
	/// game and an unowned one starts a purchase.
	/// </summary>
	public void HandleStartAreaPressed()
	{
		if (MessageManager.Instance.MessageVisible)
		{
			MessageManager.Instance.ClearMessages();
		}
		else
		{
			if (selectedCouchData.isPurchased)
			{
				CouchGameManager.Instance.GameStart();
			}
			else
			{
				PurchaseManager.Instance.RequestPurchaseProduct(selectedCouchData);
			}
		}
	}

    /// <summary>
    /// Runs through CouchPurchaseData.PurchaseSuccessCallback. While the screen is showing, the
    /// unlock plays as a one-second animation before the panel updates; otherwise the previews
    /// unlock at once and the ring is rebuilt.
    /// </summary>
    void HandlePurchaseSuccess(CouchPurchaseData purchaseData)
	{
		tapToStartText.text = string.Empty;
		unlockText.text = string.Empty;

		if (isEnabled)
		{
			StartCoroutine(PurchaseUnlockSequence(purchaseData, 1f));
			MessageManager.Instance.ClearMessages();
		}
		else
		{
			UpdatePreviewContainers(purchaseData);
			PopulateProducts();
		}
	}

	/// <summary>
	/// Unlocks the preview of every container that holds the product, since one product can fill
	/// several containers; a duration of 0 unlocks without animation.
	/// </summary>
	private void UpdatePreviewContainers(CouchPurchaseData purchaseData, float duration = 0f)
	{
		foreach (CouchBuyContainer container in containers)
		{
			if (container.purchaseData.productID == purchaseData.productID)
			{
				Debug.Log("[CouchBuyScreen HandlePurchaseSuccess]: productID Unlock " + purchaseData.productID);
				container.preview.Unlock(duration);
			}
		}
	}

	/// <summary>
	/// Waits for the unlock animation to finish before changing the selection. Buying unlimited
	/// retries drops that product from the displayable list, so the ring is rebuilt and BIG_RED is
	/// selected.
	/// </summary>
	private IEnumerator PurchaseUnlockSequence(CouchPurchaseData purchaseData, float duration)
	{
		UpdatePreviewContainers(purchaseData, duration);
		yield return new WaitForSeconds(duration);

		if (purchaseData.productID == LocalProductIdentifier.UNLIMITED_RETRIES)
		{
			PopulateProducts();
			ForceForwardSelection(LocalProductIdentifier.BIG_RED);
		}
		else
		{
			ShowReadyToStart();
		}
		CouchGameManager.Instance.DecrementCoolDown(300f); // 5 mins
		yield return null;
	}

	private void HandlePurchaseFail()
	{
		Debug.Log("[BuyScreen] PURCHASE FAIL");
	}

	/// <summary>
	/// Shows or hides the screen and its containers. Each event subscription made when enabling has
	/// a matching removal when disabling, so the handlers are not left attached while the screen is
	/// hidden.
	/// </summary>
	public override void Enable(bool enable)
	{
		isEnabled = enable;

		for (int i = 0; i < containers.Length; i++)
		{
			containers[i].gameObject.SetActive(isEnabled);
		}
        ShowTapToStart(isEnabled);
		purchaseUI.gameObject.SetActive(isEnabled);
		gameObject.SetActive(isEnabled);
		
		if (isEnabled)
		{
			startArea.collider.enabled = true;

			// During a cooldown the selection jumps to UNLIMITED_RETRIES and the screen waits for
			// CoolDownComplete. Otherwise the last selection is restored, with BIG_RED used when
			// nothing has been selected yet.
			if (CouchGameManager.Instance.CoolDownTime > 0f)
			{
				coolDownText.gameObject.SetActive(true);
				CouchGameManager.Instance.CoolDownComplete += HandleCoolDownComplete;
				ForceForwardSelection(LocalProductIdentifier.UNLIMITED_RETRIES);
			}
			else
			{
				coolDownText.gameObject.SetActive(false);
				if (selectedCouchData == null)
					ForceForwardSelection(LocalProductIdentifier.BIG_RED);
				else
					ForceForwardSelection(selectedCouchData.productID);
			}
			
			MessageManager.Instance.ClearMessages += HandleClearMessages;
			MessageManager.Instance.Message += HandleMessage;
		}
		else
		{
			MessageManager.Instance.ClearMessages -= HandleClearMessages;
			MessageManager.Instance.Message -= HandleMessage;
			CouchGameManager.Instance.CoolDownComplete -= HandleCoolDownComplete;

			startArea.collider.enabled = false;

			foreach (UILabel label in m_screenText)
			{
				label.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Sets or clears the disableType bit in its local copy of disableTypeFlags, then enables the
	/// object only when no bit is left set. An object with a BoxCollider only has that collider
	/// toggled; any other object is activated or deactivated.
	/// </summary>
	private void EnableObject(GameObject gameObject, bool isEnabled, int disableTypeFlags, DisableType disableType)
	{
		if (isEnabled)
		{
			disableTypeFlags &= ~(int)disableType;
		}
		else
		{
			disableTypeFlags |= (int)disableType;
		}

		BoxCollider collider = gameObject.GetComponent<BoxCollider>();
		if (collider)
			collider.enabled = (disableTypeFlags == 0);
		else
			gameObject.SetActive(disableTypeFlags == 0);
	}

	/// <summary>
	/// Restores the labels that HandleMessage hid, choosing the start prompt or the purchase
	/// details by whether the selected product is owned.
	/// </summary>
	public void HandleClearMessages()
	{
		if (selectedCouchData.isPurchased)
		{
			ShowTapToStart(true);
			titleText.gameObject.SetActive(false);
		    descriptionText.gameObject.SetActive(false);
            priceText.gameObject.SetActive(false);
            ShowTapToPurchase(false);
		    coolDownText.gameObject.SetActive(false);
		}
		else
		{
			ShowTapToStart(false);
			titleText.gameObject.SetActive(true);
			descriptionText.gameObject.SetActive(true);
			priceText.gameObject.SetActive(true);
            ShowTapToPurchase(true);
			coolDownText.gameObject.SetActive(CouchGameManager.Instance.CoolDownTime > 0.0f);

			if (selectedCouchData.productID == LocalProductIdentifier.UNLIMITED_RETRIES)
			{
				unlockText.gameObject.SetActive(false);
			}
			else
			{
				unlockText.gameObject.SetActive(true);
			}
		}
	}

	public void HandleMessage(string message)
	{
		foreach (UILabel label in m_screenText)
		{
			label.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		if (isEnabled)
		{
			if (CouchGameManager.Instance.CoolDownTime > 0f)
			{
				RefreshCoolDown(CouchGameManager.Instance.CoolDownTime);
			}
		}

        if (InputController.GetActionKeyDown(ActionCode.SELECT))
        {
            if (isEnabled)               
			{
				// During a cooldown an owned product cannot be started, but an unowned one can
				// still be bought.
				if ((CouchGameManager.Instance.CoolDownTime <= 0.0f)||!selectedCouchData.isPurchased)
				{
					HandleStartAreaPressed();
				}
			}
		}
        else if (InputController.GetActionKeyDown(ActionCode.PREVIOUS) || InputController.GetActionAxisTriggered(ActionCode.PREVIOUS))
		{
			// PREVIOUS steps forward through the list and NEXT steps back, each wrapping at the
			// ends; with 3 products, PREVIOUS from index 2 goes to 0.
			m_currentProductIndex++;
			if (m_currentProductIndex > (m_displayableProductIDs.Count - 1)) m_currentProductIndex = 0;
			ForceBackwardSelection(m_displayableProductIDs[m_currentProductIndex]);
		}
        else if (InputController.GetActionKeyDown(ActionCode.NEXT) || InputController.GetActionAxisTriggered(ActionCode.NEXT))
		{
			m_currentProductIndex--;
			if (m_currentProductIndex < 0) m_currentProductIndex = (m_displayableProductIDs.Count - 1);
			ForceForwardSelection(m_displayableProductIDs[m_currentProductIndex]);
		}
	}

	/// <summary>
	/// Builds the remaining time from the TimeSpan's minutes and seconds, so 125.4 seconds shows as
	/// 02:05. An owned selection gets the wait message in the start text, and an unowned one shows
	/// the countdown in coolDownText.
	/// </summary>
	void RefreshCoolDown(float coolDownTime)
	{
		System.TimeSpan t = System.TimeSpan.FromSeconds(coolDownTime);
		string answer = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
	
		if(selectedCouchData.isPurchased)
		{
			EnableObject(startArea.gameObject, false, m_startAreaDisableTypes, DisableType.COOLDOWN);
			tapToStartText.text = "Ouchies take time to heal.\n\nRetry again in " + answer;
		}
		else
		{
			EnableObject(startArea.gameObject, true, m_startAreaDisableTypes, DisableType.COOLDOWN);
			coolDownText.text = "All ouchies healed in: " + answer;
		}
	}

	/// <summary>
	/// Unsubscribes itself first, so it runs once per subscription made in Enable, then restores
	/// the panel for the current selection.
	/// </summary>
	void HandleCoolDownComplete()
	{
		CouchGameManager.Instance.CoolDownComplete -= HandleCoolDownComplete;
		EnableObject(startArea.gameObject, true, m_startAreaDisableTypes, DisableType.COOLDOWN);
		
		if(selectedCouchData.isPurchased)
		{
			ShowReadyToStart();
		}
		else
		{
			ShowPurchaseInfo(selectedCouchData);
			coolDownText.gameObject.SetActive(false);
		}
	}
}
