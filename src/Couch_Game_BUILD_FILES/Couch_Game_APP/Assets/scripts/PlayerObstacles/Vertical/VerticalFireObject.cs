using Holoville.HOTween;
using UnityEngine;

public class VerticalFireObject : VerticalObject
{
	public override void Launch(float launchTime, float yHeight)
	{
		// not the tween of the object (Fire occupies almost the entire space due to particle FX)
		m_animator.enabled = true;
		// Grows from zero to its current scale in 0.1 s after a 0.1 s delay. It never sets
		// m_launched, so Update does not move it.
		HOTween.From(transform, 0.1f, new TweenParms().Prop("localScale", Vector3.zero).Delay(0.1f).Ease(EaseType.EaseOutBounce));
	}
}
