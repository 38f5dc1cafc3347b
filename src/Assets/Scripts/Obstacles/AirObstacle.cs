/*
 * Groups flying AirObject children under one obstacle: Init collects them, gives each a random
 * magnitude and frequency within the min/max fields and routes their player hits here, while
 * Enable and Disable cascade to every child and toggle the optional non-lethal collider.
 */
using UnityEngine;

public class AirObstacle : PlayerObstacleBase {
	public Collider2D m_nonLethalCollider;

	public float minOscillationMagnitude = 0.3f;
	public float maxOscillationMagnitude = 1f;
	public float minOscillationFrequency = 7f;
	public float maxOscillationFrequency = 10f;
	
	AirObject[] m_flyingObjects;
	
	// Use this for initialization
	void Start () {
		Enable();
	}

	public override void Init() {
		m_obstacleType = ObstacleType.AIR;
		
		m_flyingObjects = transform.GetComponentsInChildren<AirObject>();
		foreach (AirObject obj in m_flyingObjects) {
			obj.oscillationMagnitude = Random.Range(minOscillationMagnitude, maxOscillationMagnitude);
			obj.oscillationFrequency = Random.Range(minOscillationFrequency, maxOscillationFrequency);
			// Assignment replaces any earlier handler, and child hits arrive here directly, so
			// they skip the base class's once-per-enable guard.
			obj.PlayerCollided = HandlePlayerCollision;
		}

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
		// m_flyingObjects is filled only by Init, so Init must run before Start calls Enable.
		foreach (AirObject obj in m_flyingObjects) {
			obj.Enable();
		}
		base.Enable();
	}
	
	public override void Disable() {
		foreach (AirObject obj in m_flyingObjects) {
			obj.Disable();
		}
		base.Disable();
	}
}
