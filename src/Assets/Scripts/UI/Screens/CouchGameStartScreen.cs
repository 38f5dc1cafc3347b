/*
 * Runs the title screen's two-stage intro. Initialize hides the couch, logo, start label and
 * settings button and wires the start and settings buttons. PlayIntro drops the couch and logo in
 * with crash sounds and a shake, then raises IntroComplete. EnableGameAccess brings in the start
 * label and, at the end of its sequence, sets m_animationComplete, which OnStartTap needs before
 * it opens the purchase screen.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using GameAnalyticsSDK;

public class CouchGameStartScreen : CouchGameScreen 
{
	/// <summary>
	/// Invoked without a null check when the PlayIntro sequence ends, so a subscriber must be
	/// attached before the intro plays.
	/// </summary>
	public Action IntroComplete;

	public GameObject couchImage;
	public GameObject logoImage;
	public UILabel startText;
	public UIButton settingsButton;

	public AudioClip crashSound1;
	public AudioClip crashSound2;

	private bool m_animationComplete;

	#region MonoBehaviour

	[SerializeField] private FireUIController m_fireUIController;
	public override void Initialize()
	{ 
		base.Initialize();

		CouchGameScreen.ResizeUI(transform);

		couchImage.gameObject.SetActive(false);
		logoImage.gameObject.SetActive(false);
		startText.gameObject.SetActive(false);
		settingsButton.gameObject.SetActive(false);

		// setup callbacks
		startText.GetComponent<FireUIObject>().fireUIObjectAction = OnStartTap;
		// Copies the delegate currently held in Settings, so subscribers added to Settings after
		// this line are not reached by the button.
		settingsButton.GetComponent<FireUIObject>().fireUIObjectAction = CouchGameManager.Instance.Settings;
		startText.text = "START GAME";
	}

	public void PlayIntro()
	{
		isEnabled = true;
		couchImage.gameObject.SetActive(true);
		logoImage.gameObject.SetActive(true);

		TweenParms couchTweenParms = new TweenParms();
		// Used with From, so the couch starts at local y Screen.height and settles at its current
		// position, while the logo rises from -Screen.height.
		couchTweenParms.Prop("localPosition", new Vector3(0, Screen.height, 0));
		couchTweenParms.Ease(EaseType.EaseOutElastic);

		TweenParms logoTweenParms = new TweenParms();
		logoTweenParms.Prop("localPosition", new Vector3(0, -Screen.height, 0));
		logoTweenParms.Ease(EaseType.EaseOutElastic);

		float ref_time;
		Sequence sequence = new Sequence();
		sequence.AppendInterval(0.2f);

		// Append returns the time at which the tween starts in the sequence, so callbacks inserted
		// there fire as it begins: 0.2 s for the couch and 0.7 s for the logo.
		ref_time = sequence.Append(HOTween.From(couchImage.transform, 0.5f, couchTweenParms));

		sequence.InsertCallback(ref_time, ()=>{
			AudioManager.Instance.PlaySoundClip(crashSound1, AudioType.GUI_SOUND, 1.0f);
		});

		ref_time = sequence.Append(HOTween.From(logoImage.transform, 0.5f, logoTweenParms));

		sequence.InsertCallback(ref_time, ()=>{
			AudioManager.Instance.PlaySoundClip(crashSound1, AudioType.GUI_SOUND, 1.0f);
		});

		// The couch shakes as the logo starts to land; with the trailing 0.5 s pause,
		// IntroComplete fires at about 1.7 s.
		sequence.InsertCallback(ref_time, ()=>{
			HOTween.Shake(couchImage.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, 50, 0)), 0.1f, 0.12f);
		});

		sequence.AppendInterval(0.5f);
		
		sequence.AppendCallback(HandleIntroComplete);

		sequence.Play();
	}

	private void HandleIntroComplete()
	{
		IntroComplete();
	}

	public void EnableGameAccess()
	{
		startText.gameObject.SetActive(true);

		TweenParms shakeParms = new TweenParms();
		shakeParms.Prop("localPosition", new Vector3(0, 30, 0));
		
		TweenParms logoShakeParms = new TweenParms();
		logoShakeParms.Prop("localPosition", new Vector3(0, -50, 0));
		
		TweenParms startAppear = new TweenParms();
		startAppear.Prop("localPosition", new Vector3(0, -Screen.height, 0));
		startAppear.Ease(EaseType.EaseOutBack);

		float ref_time;
		Sequence sequence = new Sequence();
		// The start label rises from a full screen height below over 0.2 s, both shakes begin with
		// it, and the crash sound and HandleStartupComplete follow after it.
		ref_time = sequence.Append(HOTween.From(startText.transform, 0.2f, startAppear));

		sequence.InsertCallback(ref_time, ()=>{
			HOTween.Shake(couchImage.transform, 0.5f, shakeParms, 0.1f, 0.12f);
		});

		sequence.InsertCallback(ref_time, ()=>{
			HOTween.Shake(logoImage.transform, 0.5f, logoShakeParms, 0.1f, 0.12f);
		});

		sequence.AppendCallback(()=>{
			AudioManager.Instance.PlaySoundClip(crashSound2, AudioType.GUI_SOUND, 1f);
		});

		sequence.AppendCallback(HandleStartupComplete);

		sequence.Play();
	}

	private void HandleStartupComplete()
	{
		m_animationComplete = true;
		AudioManager.Instance.PlaySong(CouchGameSong.LORVEZA_CALVENO_JAM, 0.89f);

		settingsButton.gameObject.SetActive(true);
	}
	
	private void SettingsButtonAnimateIn(float delay=0)
	{
		TweenParms tp = new TweenParms();
		tp.Prop("localPosition", new Vector3(0, -2, 0), true);
		tp.Ease(EaseType.EaseOutBack);
	}
#endregion

	public void OnStartTap()
	{
		// Taps before the start sequence has finished are ignored.
		if(m_animationComplete)
		{
			CouchGameManager.Instance.PurchaseScreen();
		}
	}

	public override void TransitionOut(TransitionOutType transitionType, float transitionTime, float transitionDelay, Action callback)
	{
		base.TransitionOut(transitionType, transitionTime, transitionDelay, callback);
	}

	protected override void Show()
	{
		base.Show();
	}

	protected override void Hide()
	{
		base.Hide();
	}
}
