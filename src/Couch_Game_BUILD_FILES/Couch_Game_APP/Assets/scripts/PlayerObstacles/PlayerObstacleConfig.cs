/*
 * Serializable entry that places a prefab template at a given order in a sequence, with optional
 * per-entry overrides; -1 marks speedScale and startY as unset. Init must run before MainType or
 * SubType are read, since it initializes the template and copies its type and subtype. CompareTo
 * ranks entries by order alone, which is what List.Sort uses; passing anything that is not an
 * ObstacleConfig throws on the cast.
 */
using UnityEngine;
using System;

[Serializable]
public class ObstacleConfig : IComparable, IObstacleConfig
{
	public PlayerObstacleBase template;
	public int order;
	private ObstacleType m_obstacleType;
	private ObstacleSubType m_subType;
	public float speedScale = -1;
	public float startY = -1;

	public IPlayerObstacle Template { get { return template; } }
	public ObstacleType MainType { get { return m_obstacleType; } }
	public ObstacleSubType SubType { get { return m_subType; } }
	public float SpeedScale { get { return speedScale; } }
	public float StartY { get { return startY; } }
	public int Order { get { return order; } }

	public void Init()
	{
		template.Init();
		m_obstacleType = template.Type;
		m_subType = template.SubType;
	}

	public int CompareTo(object obj)
	{
		ObstacleConfig config = (ObstacleConfig)obj;

		if (order > config.order)
		{
			return 1;
		}
		else if (order == config.order)
		{
			return 0;
		}
		else
		{
			return -1;
		}
	}
}

[Serializable]
public class BounceObstacleConfig : ObstacleConfig
{
	public float bounceTime;
	public float bounceHeight;
	public BounceType bounceType;
}

[Serializable]
public class GroundObstacleConfig : ObstacleConfig
{
}

[Serializable]
public class VerticalObstacleConfig : ObstacleConfig
{
	public float extensionValue;
	public float objectFlightTime;
	public float objectYHeight;
}

[Serializable]
public class AirObstacleConfig : ObstacleConfig
{
	public float minOscillationMagnitude;
	public float maxOscillationMagnitude;
	public float minOscillationFrequency;
	public float maxOscillationFrequency;
}
