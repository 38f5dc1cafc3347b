/*
 * Drives a menu of FireUIObject entries from InputController actions: next and previous move a
 * highlight with wrap-around, skipping inactive entries, select runs the highlighted entry's
 * action and back runs backButtonAction. The highlighted entry pulses its scale in an endless yoyo
 * tween, and leaving it tweens it back to its stored original scale.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class FireUIController : MonoBehaviour
{
	/// <summary>
	/// An entry with original scale 1 pulses between 1 and 1.15.
	/// </summary>
	private const float SCALE_AMOUNT = 1.15f;

	public FireUIObject[] uiObjects;
	public FireUIObject currentFireUIObject
	{
		get { return uiObjects[m_currentIndex]; }
	}

	public Action backButtonAction;

	private int m_currentIndex;
	private TweenParms m_selectedParm;
	private TweenParms m_restoreParm;

	void Start()
	{
		UpdateSelection(0);
	}

	void UpdateSelection(int selection)
	{
		if (uiObjects.Length > 0)
		{
			m_currentIndex = selection;

			Vector3 originalScale = uiObjects[m_currentIndex].originalScale;

			m_selectedParm = new TweenParms();
			m_selectedParm.Prop("localScale", new Vector3(originalScale.x * SCALE_AMOUNT, originalScale.y * SCALE_AMOUNT, originalScale.z * SCALE_AMOUNT));
			m_selectedParm.Loops(-1, LoopType.Yoyo);

			// set up restore
			m_restoreParm = new TweenParms();
			m_restoreParm.Prop("localScale", originalScale);
			
			// Kills any running tween and snaps to the original scale first, so a restore still in
			// progress cannot make the pulse start from a partly scaled size.
			HOTween.Kill(uiObjects[m_currentIndex].transform);
			uiObjects[m_currentIndex].transform.localScale = originalScale;
			HOTween.To(uiObjects[m_currentIndex].transform, .5f, m_selectedParm);
		}
		else
		{
			Debug.LogWarning("This FireUIController has no FireUIObjects set in uiObjects array.");
		}
	}

	void RestoreCurrentObjectScale()
	{
		if (uiObjects.Length == 0)
			return;

		HOTween.Kill(uiObjects[m_currentIndex].transform);
		// m_restoreParm was built for the current index by the last UpdateSelection, so this must
		// run before the index changes.
		HOTween.To(uiObjects[m_currentIndex].transform, .25f, m_restoreParm);
	}
	
	void NextUIObject()
	{
		RestoreCurrentObjectScale();

		int previousIndex = m_currentIndex;

		if (uiObjects.Length > 0)
		{
			// With three entries starting at index 2 it tries 0, then 1, then 2; if no other entry
			// is active the loop stops back at the start.
			do
			{
				if (m_currentIndex >= uiObjects.Length - 1)
					m_currentIndex = 0;
				else
					m_currentIndex++;

				if (uiObjects[m_currentIndex].gameObject.activeSelf)
					break;
			} while (previousIndex != m_currentIndex);

			UpdateSelection(m_currentIndex);
		}
	}

	void PreviousUIObject()
	{
		RestoreCurrentObjectScale();

		int previousIndex = m_currentIndex;

		if (uiObjects.Length > 0)
		{
			do
			{
				if (m_currentIndex <= 0)
					m_currentIndex = uiObjects.Length - 1;
				else
					m_currentIndex--;
				
				if (uiObjects[m_currentIndex].gameObject.activeSelf)
					break;
			} while (previousIndex != m_currentIndex);

			UpdateSelection(m_currentIndex);
		}
	}

	/// <summary>
	/// Only one action is handled per frame, checked in the order next, previous, select, back.
	/// </summary>
	void Update()
	{
		// handle input for UI
		if (InputController.GetActionKeyDown(ActionCode.NEXT) || InputController.GetActionAxisTriggered(ActionCode.NEXT))
		{
			NextUIObject();
		}
		else if (InputController.GetActionKeyDown(ActionCode.PREVIOUS) || InputController.GetActionAxisTriggered(ActionCode.PREVIOUS))
		{
			PreviousUIObject();
		}
		else if (InputController.GetActionKeyDown(ActionCode.SELECT))
		{
			if (uiObjects.Length > 0 && uiObjects[m_currentIndex].fireUIObjectAction != null)
				uiObjects[m_currentIndex].fireUIObjectAction();
		}
		else if (InputController.GetActionKeyDown(ActionCode.BACK))
		{
			if (backButtonAction != null)
				backButtonAction();
		}
	}
}
