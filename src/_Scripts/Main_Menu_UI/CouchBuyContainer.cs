/*
 * Shows one purchase product's preview at one of a set of slot positions. The one-argument
 * UpdateData snaps to slots[slotIndex]. Given a delta, it starts from the slot delta places back
 * and slides to its own slot over SLIDE_TIME. A tap raises Selected with this container.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class CouchBuyContainer : MonoBehaviour
{
	private const float SLIDE_TIME = 0.25f;

	[HideInInspector] public Transform[] slots;
	[HideInInspector] public int slotIndex;
	[HideInInspector] public int productIndex;
	[HideInInspector] public CouchPurchaseData purchaseData;
	[HideInInspector] public PurchasePreview preview;
	public Action<CouchBuyContainer> Selected;

	#region Data

	public void UpdateData(CouchPurchaseData data)
	{
		ShowProduct(data);

		HOTween.Kill(transform);
		transform.position = slots[slotIndex].position;
	}

	public void UpdateData(CouchPurchaseData data, int delta)
	{
		ShowProduct(data);

		// With slotIndex 2 and delta 1 it starts at slot 1. A delta of 5 clamps to slot 0.
		int fromSlotIndex = Mathf.Clamp(slotIndex - delta, 0, slots.Length - 1);

		HOTween.Kill(transform);
		transform.position = slots[fromSlotIndex].position;

		TweenParms parms = new TweenParms();
		parms.Prop("position", slots[slotIndex].position);
		parms.Ease(EaseType.EaseOutQuad);

		HOTween.To(transform, SLIDE_TIME, parms);
	}

	private void ShowProduct(CouchPurchaseData data)
	{
		// The preview is rebuilt only when there is none or the data changed, but its lock state
		// is refreshed on every call.
		if (preview == null || purchaseData != data)
		{
			if (preview != null)
				Destroy(preview.gameObject);

			preview = Instantiate(data.preview) as PurchasePreview;
			preview.transform.parent = transform;
			preview.transform.localPosition = Vector3.zero;
			preview.transform.localScale = data.preview.transform.localScale;
		}

		purchaseData = data;

		if (data.isPurchased)
			preview.Unlock();
		else
			preview.Lock();
	}

	#endregion

	#region Input

	// NGUI sends OnClick to the tapped object
	void OnClick()
	{
		if (Selected != null)
			Selected(this);
	}

	#endregion
}
