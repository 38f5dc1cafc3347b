/*
 * The credits screen. Initialize runs the base setup, resizes the UI, then points both the close
 * button and the controller's back action at the manager's CloseCredits.
 */
using UnityEngine;
using System;

public class CreditsScreen : CouchGameScreen
{
	public UIButton closeButton;

	[SerializeField] private FireUIController m_fireUIController;
	public override void Initialize()
	{
		base.Initialize();

		CouchGameScreen.ResizeUI(transform);

		// setup callbacks
		closeButton.GetComponent<FireUIObject>().fireUIObjectAction = OnCloseTap;
		m_fireUIController.backButtonAction = OnCloseTap;
	}

	public void OnCloseTap()
	{
		CouchGameManager.Instance.CloseCredits();
	}
}
