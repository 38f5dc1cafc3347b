/*
 * Dancer variant of the vertical sub-object: it spins at 540 degrees per second instead of 1200,
 * its launch waits 0.4 s and marks itself launched only when the tween starts, and it sets the
 * animator's Extend flag, clearing it on return. Unlike the base Launch it does not call Enable.
 */
using Holoville.HOTween;
using UnityEngine;

public class VerticalDancerObject : VerticalObject
{
	void Update()
	{
		if (m_launched)
		{
			Vector3 localPos = transform.localPosition;
			localPos.y = m_startPosition.y + yPosition;
			transform.localPosition = localPos;
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, (Time.time * 540) % 360));
		}
	}

	public override void Launch(float launchTime, float yHeight)
	{
		TweenParms tweenParms = new TweenParms();
		tweenParms.Prop("yPosition", yHeight);
		tweenParms.Ease(EaseType.EaseOutQuad);
		tweenParms.Loops(2, LoopType.Yoyo);
		tweenParms.OnComplete(OnReturn);
		tweenParms.OnStart(() => m_launched = true);
		tweenParms.Delay(0.4f);
		m_Tweener = HOTween.To(this, launchTime, tweenParms);

		if (m_animator != null)
			m_animator.SetBool("Extend", true);
	}

	protected override void OnReturn()
	{
		if (m_animator != null)
			m_animator.SetBool("Extend", false);

		base.OnReturn();
	}
}
