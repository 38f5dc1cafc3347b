/*
 * Runs one spawned sequence: enables its obstacles one order group at a time, spaced by
 * obstacleInterval, and reports start, full generation and completion through three callbacks.
 * Example: HighestOrder 2 with obstacleInterval 0.5 enables order 0 on creation, order 1 after
 * more than 0.5 s, order 2 after another such wait, then fires SequenceGenerated.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PlayerObstacleSequence
{
	public string assetName;
	public string sequenceName;
	public int sequenceIndex;
	public ObstacleDifficulty difficulty;
	public float obstacleInterval;
	public float nextSequenceInterval;
	public Action<PlayerObstacleSequence> SequenceStart;
	public Action<PlayerObstacleSequence> SequenceGenerated;
	public Action<PlayerObstacleSequence, bool> SequenceComplete;
	public List<IPlayerObstacle> obstacles;

	private Vector3 m_startPosition;
	private int m_highestOrder;
	private int m_orderIndex;
	private float m_intervalTime;
	private int m_inactiveObstacles;
	private bool m_isLastSequence;

	public PlayerObstacleSequence(List<IPlayerObstacle> sequenceObstacles, int highestOrder, Vector3 startPosition)
	{
		obstacles = sequenceObstacles;
		m_highestOrder = highestOrder;
		m_startPosition = startPosition;
	}

	public void UpdateSequence(float deltaTime)
	{
		m_intervalTime += deltaTime;

		if (m_orderIndex <= m_highestOrder && m_intervalTime > obstacleInterval)
		{
			m_intervalTime = 0;
			EnableObstacles();
		}
	}

	public void EnableObstacles()
	{
		// SequenceStart fires only on the first call; the kill-screen state at that moment marks
		// this as the last sequence, which suppresses SequenceGenerated.
		if (SequenceStart != null)
		{
			SequenceStart(this);
			SequenceStart = null;
			m_isLastSequence = CouchGameManager.Instance.IsKillScreenReached;
		}

		foreach (IPlayerObstacle playerObstacle in obstacles)
		{
			if (playerObstacle.Order == m_orderIndex)
			{
				playerObstacle.Enable();
				playerObstacle.ObstacleSequenceAssetName = assetName;
				playerObstacle.ObstacleDisabledCallback = HandleObstacleDisabled;
				// Only y changes per obstacle; x and z stay at the generator's objectStart.
				m_startPosition.y = playerObstacle.StartY;
				playerObstacle.ObjectTransform.localPosition = m_startPosition;
			}
		}

		m_orderIndex++;

		if (m_orderIndex > m_highestOrder && ! m_isLastSequence)
		{
			SequenceGenerated(this);
		}
	}

	private void HandleObstacleDisabled(IPlayerObstacle playerObstacle)
	{
		// Completion is counted, not tracked per obstacle, so each obstacle must report once per
		// run. The null check covers reports arriving after Clean.
		m_inactiveObstacles++;

		if (obstacles != null)
		{
			if (m_inactiveObstacles == obstacles.Count)
			{
				SequenceComplete(this, m_isLastSequence);
			}

			AnalyticsManager.instance.AppFlowObstaclePassed();
		}
	}

	public void Clean()
	{
		m_orderIndex = 0;
		m_intervalTime = 0f;

		SequenceStart = null;
		SequenceGenerated = null;
		SequenceComplete = null;
		obstacles.Clear();
		obstacles = null;
	}
}
