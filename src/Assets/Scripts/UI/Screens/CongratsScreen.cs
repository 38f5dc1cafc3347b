/*
 * Shows the final score on the congratulations screen and routes its three buttons to
 * CouchGameManager events. TransitionIn fills the score label and changes the music before the
 * base class slides the screen in, and TransitionOut switches back to the main song.
 */
using UnityEngine;
using Holoville.HOTween;
using GameAnalyticsSDK;
using Prime31;

public class CongratsScreen : CouchGameScreen
{
	public UILabel scoreText;
	public UIButton followbackButton;
	public UIButton closeButton;
	public UIButton shareButton;

	public override void Initialize()
	{
		base.Initialize();
		ResizeUI(transform);

		followbackButton.GetComponent<FireUIObject>().fireUIObjectAction = HandleFollowBack;
		closeButton.GetComponent<FireUIObject>().fireUIObjectAction = HandleCloseCongrats;
		shareButton.GetComponent<FireUIObject>().fireUIObjectAction = HandleShare;
	}

	public override void TransitionIn(TransitionInType transitionType, float transitionTime, float transitionDelay = 0f)
	{
		// The "D7" format pads to seven digits, so 1234 shows as 0001234; the six-digit score cap
		// always fits this width.
		scoreText.text = CouchGameManager.Instance.PlayerScore.ToString("D7");
		AudioManager.Instance.PlaySong(CouchGameSong.CONGRATS, 1f);

		base.TransitionIn(transitionType, transitionTime, transitionDelay);
	}
	
	public override void TransitionOut(TransitionOutType transitionType, float transitionTime, float transitionDelay = 0f)
	{
		AudioManager.Instance.PlaySong(CouchGameSong.LORVEZA_CALVENO_JAM, 1f);
		
		base.TransitionOut(transitionType, transitionTime, transitionDelay);
	}
	
	public void Update()
	{

	}

	public void HandleFollowBack()
	{
		CouchGameManager.Instance.Followback();
	}

	public void HandleCloseCongrats()
	{
		CouchGameManager.Instance.CloseCongrats();
	}

	public void HandleShare()
	{
		CouchGameManager.Instance.ShareCongrats();
	}
}
