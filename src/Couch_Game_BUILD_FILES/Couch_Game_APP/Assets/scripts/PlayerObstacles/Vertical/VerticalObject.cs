/*
 * Sub-object that rises and falls above its host by tweening yPosition, which Update adds to the
 * start position each frame while spinning. It calls ObjectReturned when back at rest, so that
 * callback must be set before any return, including one from Disable.
 */
using System;
using Holoville.HOTween;
using UnityEngine;

public class VerticalObject : ObstacleSubObject
{
	public Action ObjectReturned;
	[HideInInspector]
	public float yPosition;

	protected Vector3 m_startPosition;
	protected bool m_launched = false;
	protected Tweener m_Tweener;

	public override void Init()
	{
		m_startPosition = transform.localPosition;
		base.Init();
	}

	void Update()
	{
		if (m_launched)
		{
			Vector3 localPos = transform.localPosition;
			localPos.y = m_startPosition.y + yPosition;
			transform.localPosition = localPos;
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, (Time.time * 1200) % 360));
		}
	}

	public override void Disable()
	{
		if (m_Tweener != null && m_Tweener.IsTweening(this))
			HOTween.Kill(m_Tweener);

		OnReturn();

		base.Disable();
	}

	protected virtual void OnReturn()
	{
		m_launched = false;
		yPosition = 0f;
		transform.localPosition = m_startPosition;
		transform.rotation = Quaternion.identity;
		ObjectReturned();
	}

	/// <summary>
	/// Loops(2, Yoyo) goes up then back: with launchTime 0.5 and yHeight 3 it peaks at 3 after 0.5
	/// s and is back at 1 s, then OnComplete resets it.
	/// </summary>
	public virtual void Launch(float launchTime, float yHeight)
	{
		Enable();
		m_launched = true;
		TweenParms tweenParms = new TweenParms();
		tweenParms.Prop("yPosition", yHeight);
		tweenParms.Ease(EaseType.EaseOutQuad);
		tweenParms.Loops(2, LoopType.Yoyo);
		tweenParms.OnComplete(OnReturn);
		m_Tweener = HOTween.To(this, launchTime, tweenParms);
	}
}
