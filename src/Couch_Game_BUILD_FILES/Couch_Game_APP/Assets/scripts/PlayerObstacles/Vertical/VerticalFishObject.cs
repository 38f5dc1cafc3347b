/*
 * Fish variant of the vertical sub-object: it uses the base launch, sets the animator's Extend
 * flag while out and clears it on return, and moves up and down without spinning.
 */
using Holoville.HOTween;
using UnityEngine;

public class VerticalFishObject : VerticalObject
{
	public override void Launch(float launchTime, float yHeight)
	{
		base.Launch(launchTime, yHeight);

		if (m_animator != null)
			m_animator.SetBool("Extend", true);
	}

	void Update()
	{
		if (m_launched)
		{
			Vector3 localPos = transform.localPosition;
			localPos.y = m_startPosition.y + yPosition;
			transform.localPosition = localPos;
		}
	}

	protected override void OnReturn()
	{
		if (m_animator != null)
			m_animator.SetBool("Extend", false);

		base.OnReturn();
	}
}
