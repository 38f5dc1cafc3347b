/*
 * Shows score, best score, fans and retries from the game manager. The first TransitionIn of a run
 * goes to the congrats screen instead when the score reaches the threshold or congrats is forced;
 * GameStart resets that. Labels refresh on Initialize, on each real transition in, and when
 * PurchaseManager raises SetInfiniteRetries.
 */
using UnityEngine;
using System;

public class ResultsScreen : CouchGameScreen
{
	public CongratsScreen congratsScreen;

	public UILabel scoreText;
	public UILabel bestScoreText;
	public UILabel fansText;
	public UILabel retriesText;
	public UIButton retryButton;
	public UIButton shareButton;
	public UIButton leaderboardsButton;
	public UIButton settingsButton;

	/// <summary>
	/// Once set, this class never clears it.
	/// </summary>
	private bool m_infiniteRetries;
	private bool m_congratsShown;

	[SerializeField] private FireUIController m_fireUIController;
	public override void Initialize()
	{
		base.Initialize();

		CouchGameScreen.ResizeUI(transform);

		// setup callbacks
		retryButton.GetComponent<FireUIObject>().fireUIObjectAction = OnRetryTap;
		shareButton.GetComponent<FireUIObject>().fireUIObjectAction = OnShareTap;
		leaderboardsButton.GetComponent<FireUIObject>().fireUIObjectAction = OnLeaderboardsTap;
		settingsButton.GetComponent<FireUIObject>().fireUIObjectAction = OnSettingsTap;

		PurchaseManager.Instance.SetInfiniteRetries += SetInfiniteRetries;
		CouchGameManager.Instance.GameStart += HandleGameStart;

		UpdateLabels();
	}

	public void SetInfiniteRetries()
	{
		m_infiniteRetries = true;
		UpdateLabels();
	}

	public override void TransitionIn(TransitionInType transitionType, float transitionTime, float transitionDelay = 0f)
	{
		// the congrats screen comes in first, once a run; closing it brings the results in
		if(!m_congratsShown && (CouchGameManager.Instance.PlayerScore >= CouchGameManager.CONGRATS_SCREEN_THRESHOLD || CouchGameMain.FORCE_CONGRATS))
		{
			// Set before handing over, so the next call in the same run shows the results instead.
			m_congratsShown = true;
			congratsScreen.TransitionIn(transitionType, transitionTime, transitionDelay);
			return;
		}

		UpdateLabels();

		base.TransitionIn(transitionType, transitionTime, transitionDelay);
	}

	private void UpdateLabels()
	{
		// D7 pads to seven digits, so 42 shows as 0000042.
		scoreText.text = CouchGameManager.Instance.PlayerScore.ToString("D7");
		bestScoreText.text = "BEST: " + CouchGameManager.Instance.BestScore.ToString("D7");
		fansText.text = "FANS: " + CouchGameManager.Instance.GirlsCollected;
		retriesText.text = m_infiniteRetries ? "RETRIES: UNLIMITED" : "RETRIES: " + CouchGameManager.Instance.Retries;
	}

	private void HandleGameStart()
	{
		m_congratsShown = false;
	}

	public void OnRetryTap()
	{
		// Retry resets the game, then opens the purchase screen.
		CouchGameManager.Instance.GameReset();
		CouchGameManager.Instance.PurchaseScreen();
	}

	public void OnShareTap()
	{
		CouchGameManager.Instance.Share();
	}

	public void OnLeaderboardsTap()
	{
		CouchGameManager.Instance.Leaderboards();
	}

	public void OnSettingsTap()
	{
		CouchGameManager.Instance.Settings();
	}
}
