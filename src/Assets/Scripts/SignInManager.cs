using UnityEngine;
using GameServices;

public class SignInManager : MonoBehaviour
{
	public const string LEADERBOARD_ID = "CgkIpOuchCouchEAIQAQ";

	private bool m_isInitialized;
	private bool m_isSigningIn;
	// called when the pending sign-in succeeds
	private System.Action m_onSignedIn;

	#region Sign In

	public void Initialize()
	{
		m_isInitialized = true;
		Debug.Log("[SignInManager] Initialized, signed in: " + PlayGames.IsSignedIn);
	}

	public void CheckSignIn()
	{
		if (!m_isInitialized)
			Initialize();

		if (PlayGames.IsSignedIn)
			Debug.Log("[SignInManager] Signed in as " + PlayGames.PlayerName);
		else
			Debug.Log("[SignInManager] Not signed in");
	}

	/// <summary>
	/// Null is passed because combining a null delegate leaves m_onSignedIn unchanged.
	/// </summary>
	public void AutoSignIn()
	{
		if (!PlayGames.IsSignedIn)
			SignIn(null);
	}

	private void SignIn(System.Action onSignedIn)
	{
		if (!m_isInitialized)
			Initialize();

		// Callbacks are added even while a sign-in is in flight. All of them run once it succeeds,
		// and all are dropped when it fails.
		m_onSignedIn += onSignedIn;

		// Only one PlayGames.SignIn request runs at a time; later callers just add their callback.
		if (m_isSigningIn)
			return;

		m_isSigningIn = true;

		PlayGames.SignIn((bool success) =>
		{
			m_isSigningIn = false;
			Debug.Log("[SignInManager] Sign in " + (success ? "succeeded: " + PlayGames.PlayerName : "failed"));

			// Taken and cleared before invoking, so a callback that starts another sign-in begins
			// with an empty list.
			System.Action signedIn = m_onSignedIn;
			m_onSignedIn = null;
			if (success && signedIn != null)
				signedIn();
		});
	}

	#endregion

	#region Leaderboard

	public void PostScore(int score)
	{
		// A score made while signed out is dropped, not kept for later.
		if (!PlayGames.IsSignedIn)
			return;

		PlayGames.PostScore(LEADERBOARD_ID, score, (bool success) =>
		{
			Debug.Log("[SignInManager] Score " + score + (success ? " posted" : " not posted"));
		});
	}

	public void DisplayLeaderboard()
	{
		// When signed out, it signs in first and shows the board only if that succeeds.
		if (PlayGames.IsSignedIn)
			PlayGames.ShowLeaderboard(LEADERBOARD_ID);
		else
			SignIn(() => PlayGames.ShowLeaderboard(LEADERBOARD_ID));
	}

	#endregion
}
