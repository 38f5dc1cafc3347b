/*
 * Loads the girl prefabs from Resources once, on first use, clones one by index, and readies a
 * pooled girl the way the obstacle generator readies its own. GirlTemplate and GetGirl both read
 * the lazily filled array, so whichever runs first loads all nine. InitGirl places the girl under
 * the scene's PlayerObstacleGenerator at its start point, then calls Init before Disable.
 */
using UnityEngine;

public static class GirlFactory
{
	private const string GIRL_PREFAB_PATH = "Prefabs/Girls/Girl";
	public const int GIRL_COUNT = 9;

	private static GameObject[] m_girlPrefabs;

	public static GirlObject GirlTemplate
	{
		get { return GirlPrefabs[0].GetComponent<GirlObject>(); }
	}

	private static GameObject[] GirlPrefabs
	{
		get
		{
			if (m_girlPrefabs == null)
			{
				m_girlPrefabs = new GameObject[GIRL_COUNT];

				for (int i = 0; i < GIRL_COUNT; i++)
				{
					// Names are one-based: slot 0 gets Girl1 and slot 8 gets Girl9.
					m_girlPrefabs[i] = Resources.Load(GIRL_PREFAB_PATH + (i + 1)) as GameObject;

					if (m_girlPrefabs[i] == null)
						Debug.LogError("[GirlFactory] Missing girl prefab: " + GIRL_PREFAB_PATH + (i + 1));
				}
			}
			return m_girlPrefabs;
		}
	}

	// A new girl, not yet initialised
	public static GirlObject GetGirl(int index)
	{
		GameObject girl = UnityEngine.Object.Instantiate(GirlPrefabs[index]) as GameObject;
		return girl.GetComponent<GirlObject>();
	}

	// Init for a girl the generator's pool makes: the same as the generator does for the others
	public static void InitGirl(GameObject girl)
	{
		PlayerObstacleGenerator generator = UnityEngine.Object.FindObjectOfType(typeof(PlayerObstacleGenerator)) as PlayerObstacleGenerator;

		girl.transform.parent = generator.transform;
		girl.transform.localScale = Vector3.one;
		girl.transform.localPosition = generator.objectStart.localPosition;

		GirlObject girlObject = girl.GetComponent<GirlObject>();
		girlObject.Init();
		girlObject.Disable();
	}
}
