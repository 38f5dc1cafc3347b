/*
 * While the sub-object is out, the host's renderer, animator and collider are off; Contract turns
 * them back on before the base hides the sub-object.
 */
using Holoville.HOTween;
using UnityEngine;

public class VerticalDancerObstacle : VerticalObstacle
{
	public override void ExtendVertically()
	{
		renderer.enabled = false;
		m_animator.enabled = false;
		collider2D.enabled = false;
		verticalObject.gameObject.SetActive(true);
		verticalObject.Launch(objectFlightTime, yHeight);
	}

	protected override void Contract()
	{
		renderer.enabled = true;
		m_animator.enabled = true;
		collider2D.enabled = true;
		base.Contract();
	}
}
