using UnityEngine;
using System;

/// <summary>
/// Moves an object along the slope from objectStart to objectEnd at a speed fixed when Enable runs,
/// and disables it at the path end or on game reset.
/// </summary>
public class ScrollingObjectBase : MonoBehaviour, IScrollingObject
{
	// events
	public Action<IScrollingObject> ObjectDisabledCallback { get; set; }

	// public properties
	public Transform ObjectTransform 
	{
		get { return transform; }
	}
	
	public bool IsActive 
	{	
		get { return m_isActive; }
	}

	public float SpeedScale 
	{
		get { return m_speedScale; }
	}

	public float NormPathDistance 
	{
		get { return m_normPathDistance; }
	}

	// protected data members
	protected Animator m_animator;

	/* PRIVATE DATA MEMBERS */
	
	// config for inspector
	public float m_speedScale;

	// called from pool via IScrollingObject interface
	private bool m_isActive;

	// speed of the scrolling object (used for the lerp)
	private float m_objectSpeed;

	// the start position in world space
	private Vector3 m_startPosition;

	// the end position in world space
	private Vector3 m_endPosition;
	
	// total distance from start node to end node
	private float m_totalPathDistance;

	// current travel time over all speeds and path changes
	private float m_currentTravelTime;

	// current distance traveled over the entire path
	private float m_currentPathDistance;

	// normalized distance traveled (percent of path complete)
	private float m_normPathDistance;

	void Awake()
	{
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public virtual void Init()
	{
		// The animator is optional; Enable and Disable skip it when it is null.
		m_animator = GetComponent<Animator>();
	}

	void Update()
	{
		// if active (store spawn state)
		if (m_isActive)
		{
			// update path motion
			CalculatePathPoint(Time.deltaTime);
		}
	}

	/*********
	* PUBLIC
	*********/
	/// <summary>
	/// Enable this building.
	/// </summary>
	public virtual void Enable()
	{
		m_isActive = true;

		// update start and end positions and path time
		m_startPosition = CouchGameManager.Instance.Slope.objectStart.localPosition;
		m_endPosition = CouchGameManager.Instance.Slope.objectEnd.localPosition;

		// The normalized distance is divided by this value, so start and end must be different
		// points.
		m_totalPathDistance = (m_startPosition - m_endPosition).magnitude;

		// based on the current scroll speed, scale the object speed
		m_objectSpeed = CouchGameManager.Instance.LevelSpeed * m_speedScale;

		gameObject.SetActive(true);

		// Disable removes this handler again, so a game reset disables every active object once.
		CouchGameManager.Instance.GameReset += Disable;

		if (m_animator != null)
			m_animator.enabled = true;
	}

	/*********
	* PROTECTED
	*********/
	protected virtual void CalculatePathPoint(float deltaTime)
	{
		// increment the current travel time
		m_currentTravelTime += deltaTime;
		
		// multiply current travel time by velocity factor which will span all velocity factors throughout the distance
		m_currentPathDistance = (m_currentTravelTime * m_objectSpeed);
		
		// the normalized distance is the distance traveled over the total distance
		m_normPathDistance = (m_currentPathDistance / m_totalPathDistance);
		
		// For example, speed 2 on a path of length 10 after 3 seconds gives 0.6, which is 60%
		// along the slope.
		OnUpdate(CouchGameManager.Instance.GetSlopePositionFromPathValue(m_normPathDistance));
		
		CheckPathCompletion();
	}

	// handles update for inherited classes (ouchTopping and building)
	protected virtual void OnUpdate(Vector3 localSlopePosition)
	{
		transform.localPosition = localSlopePosition;
	}

	/// <summary>
	/// The test is strictly greater than 1, so the object is placed at or past the end point before
	/// it is disabled.
	/// </summary>
	protected virtual void CheckPathCompletion()
	{
		// if the normalized path distance is 1, then we are done with this path
		if (m_normPathDistance > 1)
			Disable();
	}

	/// <summary>
	/// Disable this instance.
	/// </summary>
	public virtual void Disable()
	{
		// Clearing travel time makes the next Enable start at the path start, because distance is
		// recomputed from it every frame.
		m_isActive = false;

		// reset normalized path distance
		m_currentTravelTime = 0f;
		m_normPathDistance = 0f;

		// if w have a disable callback, call it
		if (ObjectDisabledCallback != null)
			ObjectDisabledCallback(this);

		// The disabled callback has already run while the object is still active.
		if (m_animator != null)
			m_animator.enabled = false;
		
		gameObject.SetActive(false);
		
		// Matches the subscription made in Enable.
		CouchGameManager.Instance.GameReset -= Disable;
	}
}
