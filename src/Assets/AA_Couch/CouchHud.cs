/*
 * Shows the score as a seven-digit zero-padded number and the girls collected as "x" plus a count,
 * refreshed each frame only while Enable has turned it on.
 */
using UnityEngine;

public class CouchHud : MonoBehaviour
{
	public UITexture m_girlIcon;
	public UILabel m_playerGirlsText;
	public UILabel m_playerScoreText;
	
	private bool m_isEnabled;
	
	public void Initialize()
	{
		// D7 pads to seven digits, so a score of 42 shows as 0000042.
		m_playerScoreText.text = CouchGameManager.Instance.PlayerScore.ToString("D7");
		m_playerGirlsText.text = "x0";

		CouchGameScreen.ResizeUI(transform);
	}

	void Update()
	{
		if (m_isEnabled)
		{
			m_playerScoreText.text = CouchGameManager.Instance.PlayerScore.ToString("D7");
			m_playerGirlsText.text = "x" + CouchGameManager.Instance.GirlsCollected;
		}
	}
	
	public void Enable(bool isEnabled)
	{
		m_isEnabled = isEnabled;
		gameObject.SetActive(isEnabled);
	}
}
