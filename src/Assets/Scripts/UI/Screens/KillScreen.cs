/*
 * The kill screen. Show writes the score as seven zero-padded digits, so 1234 becomes 0001234,
 * before the base Show runs. Share and close call the game manager, and close then also calls
 * GameOver.
 */
using UnityEngine;
using System;

public class KillScreen : CouchGameScreen
{
	public UILabel scoreText;
	public UIButton shareButton;
	public UIButton closeButton;

	[SerializeField] private FireUIController m_fireUIController;
	public override void Initialize()
	{
		base.Initialize();

		CouchGameScreen.ResizeUI(transform);

		// setup callbacks
		shareButton.GetComponent<FireUIObject>().fireUIObjectAction = OnShareTap;
		closeButton.GetComponent<FireUIObject>().fireUIObjectAction = OnCloseTap;
	}

	public void OnShareTap()
	{
		CouchGameManager.Instance.ShareKillScreen();
	}

	public void OnCloseTap()
	{
		CouchGameManager.Instance.CloseKillScreen();

		// the score cap ends the session: save the best score and show the results
		CouchGameManager.Instance.GameOver();
	}

	protected override void Show()
	{
		scoreText.text = CouchGameManager.Instance.PlayerScore.ToString("D7");

		base.Show();
	}
}
