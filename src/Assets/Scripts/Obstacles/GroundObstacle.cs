/*
 * Rotates a ground obstacle by −slope angle about z at Init so it lies along the slope; its
 * optional non-lethal collider switches off on a player hit and back on at Enable.
 */
using UnityEngine;

public class GroundObstacle : PlayerObstacleBase {
	public Collider2D m_nonLethalCollider;

	public override void Init() {
		m_obstacleType = ObstacleType.GROUND;

		transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -CouchGameManager.Instance.Slope.angle));
		base.Init();
	}

	protected override void HandlePlayerCollision(GameObject sender) {
		if (m_nonLethalCollider != null) {
			m_nonLethalCollider.enabled = false;
		}
		
		base.HandlePlayerCollision(sender);
	}
	
	public override void Enable() {
		if (m_nonLethalCollider != null) {
			m_nonLethalCollider.enabled = true;
		}
		base.Enable();
	}
}
