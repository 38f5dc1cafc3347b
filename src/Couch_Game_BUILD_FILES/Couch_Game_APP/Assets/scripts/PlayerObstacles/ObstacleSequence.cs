/*
 * Asset describing one obstacle sequence: per-kind config lists, timing, and links to extra-life
 * and follow-up sequences. Init sorts each config list by order, finds the highest order across
 * all four lists, initializes every config so its type fields are filled from its template, and
 * groups the configs by order. Init must run before the generator reads MainType from the configs
 * or HighestOrder from the sequence, and the four lists must be non-null.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleSequence : ScriptableObject
{
	public string sequenceName;
	public string description;
	public ObstacleDifficulty difficulty;
	public float extraLifeIntervalOverride;
	public ObstacleSequence extraLifeSequence;
	public float followUpIntervalOverride;
	public bool canSkipFollowUp;
	public List<ObstacleSequence> followUpSequences;
	public float obstacleInterval;
	public List<GroundObstacleConfig> groundConfigs;
	public List<BounceObstacleConfig> bounceConfigs;
	public List<VerticalObstacleConfig> verticalConfigs;
	public List<AirObstacleConfig> airConfigs;

	/// <summary>
	/// Largest order value in any list; stays 0 when every list is empty or all orders are 0 or
	/// below.
	/// </summary>
	public int HighestOrder { get; private set; }
	/// <summary>
	/// Maps each order from 0 to HighestOrder to its configs. Example: ground orders 0 and 2 plus
	/// air order 1 give HighestOrder 2 and keys 0, 1 and 2, with key 1 holding the air config. No
	/// key is made when all lists are empty.
	/// </summary>
	public Dictionary<int, List<IObstacleConfig>> OrderedObstacleConfigs { get; private set; }

	public void Init()
	{
		HighestOrder = 0;
		OrderedObstacleConfigs = new Dictionary<int, List<IObstacleConfig>>();

		if (groundConfigs.Count > 0)
		{
			// Sort goes through ObstacleConfig.CompareTo, so afterwards the last element carries
			// the list's highest order.
			groundConfigs.Sort();
			HighestOrder = Mathf.Max(HighestOrder, groundConfigs[groundConfigs.Count - 1].order);
		}

		if (bounceConfigs.Count > 0)
		{
			bounceConfigs.Sort();
			HighestOrder = Mathf.Max(HighestOrder, bounceConfigs[bounceConfigs.Count - 1].order);
		}

		if (verticalConfigs.Count > 0)
		{
			verticalConfigs.Sort();
			HighestOrder = Mathf.Max(HighestOrder, verticalConfigs[verticalConfigs.Count - 1].order);
		}

		if (airConfigs.Count > 0)
		{
			airConfigs.Sort();
			HighestOrder = Mathf.Max(HighestOrder, airConfigs[airConfigs.Count - 1].order);
		}

		for (int i = 0; i < HighestOrder + 1; i++)
		{
			foreach (GroundObstacleConfig groundObstacleConfig in groundConfigs)
			{
				if (!OrderedObstacleConfigs.ContainsKey(i))
					OrderedObstacleConfigs[i] = new List<IObstacleConfig>();

				groundObstacleConfig.Init();

				if (groundObstacleConfig.order == i)
					OrderedObstacleConfigs[i].Add(groundObstacleConfig);
			}

			foreach (BounceObstacleConfig bounceObstacleConfig in bounceConfigs)
			{
				if (!OrderedObstacleConfigs.ContainsKey(i))
					OrderedObstacleConfigs[i] = new List<IObstacleConfig>();

				bounceObstacleConfig.Init();

				if (bounceObstacleConfig.order == i)
					OrderedObstacleConfigs[i].Add(bounceObstacleConfig);
			}

			foreach (VerticalObstacleConfig verticalObstacleConfig in verticalConfigs)
			{
				if (!OrderedObstacleConfigs.ContainsKey(i))
					OrderedObstacleConfigs[i] = new List<IObstacleConfig>();

				verticalObstacleConfig.Init();

				if (verticalObstacleConfig.order == i)
					OrderedObstacleConfigs[i].Add(verticalObstacleConfig);
			}

			foreach (AirObstacleConfig airObstacleConfig in airConfigs)
			{
				if (!OrderedObstacleConfigs.ContainsKey(i))
					OrderedObstacleConfigs[i] = new List<IObstacleConfig>();

				airObstacleConfig.Init();

				if (airObstacleConfig.order == i)
					OrderedObstacleConfigs[i].Add(airObstacleConfig);
			}
		}
	}
}
