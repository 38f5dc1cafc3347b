/*
 * Takes a handle, saves it with the current score in PlayerPrefs, and posts both as a form to
 * formURL. The saved pair waits there until sent. SubmitFollowbackForm posts only when the address
 * is set, no post is running, a handle is saved and the network is reachable. The pair is deleted
 * only after a post with no error, so a later call retries it. The statics hold the initialised
 * screen and a posting flag, so Initialize must run before any post.
 */
using UnityEngine;
using System;
using System.Collections;

public class FollowbackScreen : CouchGameScreen
{
	private const string PREFS_FOLLOWBACK_HANDLE_KEY = "followback_handle";
	private const string PREFS_FOLLOWBACK_SCORE_KEY = "followback_score";

	// the initialised screen: the form address is on it, and it is usually inactive
	private static FollowbackScreen s_instance;
	private static bool s_isPosting;

	public string formURL;

	public UIInput handleInput;
	public UIButton submitButton;
	public UIButton backButton;
	public UIButton closeButton;

	[SerializeField] private FireUIController m_fireUIController;
	public override void Initialize()
	{
		base.Initialize();

		CouchGameScreen.ResizeUI(transform);

		// setup callbacks
		submitButton.GetComponent<FireUIObject>().fireUIObjectAction = OnSubmitTap;
		backButton.GetComponent<FireUIObject>().fireUIObjectAction = OnBackTap;
		closeButton.GetComponent<FireUIObject>().fireUIObjectAction = OnCloseTap;
		m_fireUIController.backButtonAction = OnBackTap;

		s_instance = this;
		s_isPosting = false;
	}

	public void OnSubmitTap()
	{
		// A blank handle saves nothing, yet the manager is still told and any handle saved earlier
		// is still posted.
		string handle = handleInput.value == null ? string.Empty : handleInput.value.Trim();
		if(handle.Length > 0)
		{
			PlayerPrefs.SetString(PREFS_FOLLOWBACK_HANDLE_KEY, handle);
			// The score is captured now, at submit, not when the post is sent.
			PlayerPrefs.SetInt(PREFS_FOLLOWBACK_SCORE_KEY, CouchGameManager.Instance.PlayerScore);
			PlayerPrefs.Save();
		}

		CouchGameManager.Instance.SubmitFollowback();

		SubmitFollowbackForm();
	}

	public void OnBackTap()
	{
		CouchGameManager.Instance.BackToCongrats();
	}

	public void OnCloseTap()
	{
		CouchGameManager.Instance.CloseFollowback();
	}

	// posts the saved form, if any; a failed post keeps it for the next try
	public static void SubmitFollowbackForm()
	{
		if(s_instance == null || s_isPosting || string.IsNullOrEmpty(s_instance.formURL))
		{
			return;
		}

		if(!PlayerPrefs.HasKey(PREFS_FOLLOWBACK_HANDLE_KEY) || Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}

		// coroutines cannot run on the inactive screen
		s_isPosting = true;
		// Needs a CouchGameMain in the scene; the coroutine runs on it.
		UnityEngine.Object.FindObjectOfType<CouchGameMain>().StartCoroutine(PostForm(s_instance.formURL));
	}

	private static IEnumerator PostForm(string url)
	{
		string handle = PlayerPrefs.GetString(PREFS_FOLLOWBACK_HANDLE_KEY);
		int score = PlayerPrefs.GetInt(PREFS_FOLLOWBACK_SCORE_KEY);

		WWWForm form = new WWWForm();
		form.AddField("handle", handle);
		form.AddField("score", score.ToString());

		WWW www = new WWW(url, form);
		yield return www;

		// Cleared whatever the result, so a later call may post again.
		s_isPosting = false;

		if(string.IsNullOrEmpty(www.error))
		{
			PlayerPrefs.DeleteKey(PREFS_FOLLOWBACK_HANDLE_KEY);
			PlayerPrefs.DeleteKey(PREFS_FOLLOWBACK_SCORE_KEY);
			PlayerPrefs.Save();
		}
		else
		{
			Debug.Log("[FollowbackScreen] Followback form post failed: " + www.error);
		}
	}
}
