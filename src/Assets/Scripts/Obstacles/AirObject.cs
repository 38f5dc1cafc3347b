/*
 * Bobs an obstacle child vertically each frame: the phase advances by oscillationFrequency radians
 * per second and wraps after 2π, and local y is set to sin(phase) × oscillationMagnitude while x
 * and z are kept.
 */
using UnityEngine;

public class AirObject : ObstacleSubObject {
	[HideInInspector]
	public float oscillationMagnitude; 
	[HideInInspector]
	public float oscillationFrequency;

	protected float m_oscillationCycle;
	
	// Update is called once per frame
	void Update () {
		m_oscillationCycle += Time.deltaTime * oscillationFrequency;
		
		if (m_oscillationCycle > (Mathf.PI * 2)) {
			m_oscillationCycle = 0f;
		}
		
		Vector3 childLocalPosition = transform.localPosition;
		childLocalPosition.y = Mathf.Sin(m_oscillationCycle) * oscillationMagnitude;
		transform.localPosition = childLocalPosition;
	}
}
