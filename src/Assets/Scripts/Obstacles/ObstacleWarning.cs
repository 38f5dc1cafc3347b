/*
 * Shows a flashing preview ahead of an obstacle. Enable places it and computes its timing. Update
 * then shows it once 80% of obstacleSpawnTime has passed and blinks it, and at the on-screen time
 * it disables itself and raises WarningEnded, which must be set because it is called without a
 * null check.
 */
using UnityEngine;
using Holoville.HOTween;
using System;

public class ObstacleWarning : MonoBehaviour {
	public System.Action<GameObject> WarningEnded;

	[HideInInspector]
	public Sprite preview;
	[HideInInspector]
	public float xPosition;
	[HideInInspector]
	public float startY;
	[HideInInspector]
	public float speedScale; 
	[HideInInspector]
	public float obstacleSpawnTime; 

	private SpriteRenderer m_previewRenderer;
	private static Vector3 MAX_SCALE = Vector3.one * 0.75f;
	private bool m_warningVisible;
	private float m_elapsedTime;
	private float m_startTime;
	private int m_frameCount;
	private float m_timeToOnScreen;

	void Awake() {
		m_previewRenderer = GetComponentInChildren<SpriteRenderer>();
		m_previewRenderer.transform.localScale = MAX_SCALE;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		m_elapsedTime += Time.deltaTime;

		if (!m_warningVisible && m_elapsedTime >= m_startTime) {
			StartWarning();
		}

		if (!m_warningVisible) { return; }

		m_frameCount++;

		// Toggles the preview child every 8 visible frames, so it stays on for 8 frames and off
		// for 8.
		if (m_frameCount % 8 == 0) {
			m_previewRenderer.gameObject.SetActive(!m_previewRenderer.gameObject.activeSelf);
		}

		if (m_elapsedTime >= m_timeToOnScreen) {
			EndWarning();
		}
	}

	void StartWarning() {
		m_warningVisible = true;
		m_previewRenderer.enabled = true;
	}

	void EndWarning() {
		Disable();
		WarningEnded(this.gameObject);
	}

	public void Disable() {
		m_warningVisible = false;
		m_previewRenderer.enabled = false;
		gameObject.SetActive(false);
	}

	public void Enable() {
		transform.localPosition = new Vector3(xPosition - 0.55f, startY, 0f);
		gameObject.SetActive(true);
		m_elapsedTime = 0f;
		m_frameCount = 0;
		m_startTime = obstacleSpawnTime * 0.8f;

		float lengthToTravel = CouchGameMain.ObjectLocalStartPoint.x - CouchGameMain.ScreenLocalTopRight.x;
		// Parsed as (length / LevelSpeed) × speedScale; for example, length 10, speed 5 and scale
		// 1 give 2 s, so with a spawn time of 1 the warning shows at 0.8 s and ends at 3 s.
		float levelDuration = lengthToTravel / CouchGameManager.Instance.LevelSpeed * speedScale;
		m_timeToOnScreen = obstacleSpawnTime + levelDuration;
	}
}
