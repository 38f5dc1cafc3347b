using UnityEngine;
using Holoville.HOTween;
using GameAnalyticsSDK;
using Prime31;

public class CongratsScreen : CouchGameScreen
{
	public UILabel scoreText;

	public override void Initialize()
	{
		base.Initialize();
		ResizeUI(transform);
	}

	public override void TransitionIn(TransitionInType transitionType, float transitionTime, float transitionDelay)
	{
		scoreText.text = CouchGameManager.Instance.PlayerScore.ToString("D7");
		AudioManager.Instance.PlaySong(CouchGameSong.CONGRATS, 1f);

		base.TransitionIn(transitionType, transitionTime, transitionDelay);
	}
	
	public override void TransitionOut(TransitionOutType transitionType, float transitionTime, float transitionDelay)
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
}
