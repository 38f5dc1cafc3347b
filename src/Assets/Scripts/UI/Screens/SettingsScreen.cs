/*
 * The settings screen. The buttons pass sound, music, credits, restore and rate to the game
 * manager, and UpdateSoundButtons shows ON or OFF from AudioManager's mute flags. The screen
 * listens to the manager's Settings event to note whether it came from the start or results
 * screen, and Back returns there.
 */
using UnityEngine;
using System;

public class SettingsScreen : CouchGameScreen
{
	public CouchGameStartScreen startScreen;
	public ResultsScreen resultsScreen;

	public UILabel soundButton;
	public UILabel musicButton;
	public UIButton creditsButton;
	public UIButton restoreButton;
	public UIButton rateButton;
	public UIButton backButton;

	// where the settings were opened from, decided when Settings is raised
	private bool m_openedFromResults;

	[SerializeField] private FireUIController m_fireUIController;
	public override void Initialize()
	{
		base.Initialize();

		CouchGameScreen.ResizeUI(transform);

		// setup callbacks
		soundButton.GetComponent<FireUIObject>().fireUIObjectAction = OnSoundTap;
		musicButton.GetComponent<FireUIObject>().fireUIObjectAction = OnMusicTap;
		creditsButton.GetComponent<FireUIObject>().fireUIObjectAction = OnCreditsTap;
		restoreButton.GetComponent<FireUIObject>().fireUIObjectAction = OnRestoreTap;
		rateButton.GetComponent<FireUIObject>().fireUIObjectAction = OnRateTap;
		backButton.GetComponent<FireUIObject>().fireUIObjectAction = OnBackTap;
		m_fireUIController.backButtonAction = OnBackTap;

		CouchGameManager.Instance.Settings += HandleSettings;

		UpdateSoundButtons();
	}

	public void UpdateSoundButtons()
	{
		soundButton.text = AudioManager.audioMuted ? "SOUND: OFF" : "SOUND: ON";
		musicButton.text = AudioManager.musicMuted ? "MUSIC: OFF" : "MUSIC: ON";
	}

	private void HandleSettings()
	{
		// the screen being left is still enabled while it transitions out
		if(startScreen.isEnabled)
		{
			m_openedFromResults = false;
		}
		else if(resultsScreen.gameObject.activeSelf)
		{
			m_openedFromResults = true;
		}
	}

	public void OnSoundTap()
	{
		CouchGameManager.Instance.Sound();
	}

	public void OnMusicTap()
	{
		CouchGameManager.Instance.Music();
	}

	public void OnCreditsTap()
	{
		CouchGameManager.Instance.Credits();
	}

	public void OnRestoreTap()
	{
		CouchGameManager.Instance.Restore();
	}

	public void OnRateTap()
	{
		CouchGameManager.Instance.Rate();
	}

	public void OnBackTap()
	{
		if(m_openedFromResults)
		{
			CouchGameManager.Instance.ResultsScreen();
		}
		else
		{
			CouchGameManager.Instance.StartScreen();
		}
	}
}
