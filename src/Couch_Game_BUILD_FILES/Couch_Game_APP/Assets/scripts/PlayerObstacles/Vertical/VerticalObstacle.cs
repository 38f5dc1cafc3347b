/*
 * Obstacle that launches its vertical sub-object once NormPathDistance exceeds normExtensionValue,
 * at most once until disabled. Init wires the sub-object's return to Contract and its collisions
 * to this obstacle; Disable clears the extended flag and forces the sub-object back, which runs
 * Contract through ObjectReturned.
 */
using UnityEngine;
using Holoville.HOTween;

public class VerticalObstacle : PlayerObstacleBase
{
	public VerticalObject verticalObject;
	public float normExtensionValue;
	public float objectFlightTime;
	public float yHeight;

	protected bool m_extended = false;

	public override void Init()
	{
		m_obstacleType = ObstacleType.VERTICAL;

		if (verticalObject != null)
		{
			verticalObject.Init();
			verticalObject.ObjectReturned = Contract;
			verticalObject.PlayerCollided = HandlePlayerCollision;
			verticalObject.gameObject.SetActive(false);
		}

		base.Init();
	}

	public override void Disable()
	{
		base.Disable();
		m_extended = false;

		if (verticalObject != null)
		{
			verticalObject.Disable();
		}
	}

	protected override void OnUpdate(Vector3 localSlopePosition)
	{
		if (NormPathDistance > normExtensionValue && !m_extended)
		{
			m_extended = true;
			ExtendVertically();
		}

		base.OnUpdate(localSlopePosition);
	}

	public virtual void ExtendVertically()
	{
		if (verticalObject != null)
		{
			verticalObject.gameObject.SetActive(true);
			verticalObject.Launch(objectFlightTime, yHeight);
		}

		m_animator.SetBool("Extend", true);
	}

	protected virtual void Contract()
	{
		verticalObject.gameObject.SetActive(false);
		m_animator.SetBool("Extend", false);
	}
}
