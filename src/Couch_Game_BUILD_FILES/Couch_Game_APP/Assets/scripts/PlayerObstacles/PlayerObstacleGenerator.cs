/*
 * Spawns obstacle sequences and background girl objects for a run, reusing pooled GameObjects.
 * Awake loads the sequence assets, initializes them and groups them by difficulty; a sequence's
 * position in its difficulty list is its identity from then on. Each running
 * PlayerObstacleSequence calls back when it starts (to pick the next sequence and delay), when its
 * last order is enabled (to schedule that next one) and when all its obstacles are disabled (to
 * return them to pools). A reset stops pending spawns and returns every running sequence's
 * obstacles.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PlayerObstacleGenerator : MonoBehaviour
{
	public Transform objectStart;
	public Transform objectEnd;
	public float girlInterval;
	public static bool USE_WARNINGS = false;
	public ObstacleWarning warningTemplate;
	public GroundObstacle[] m_groundObstacles;
	public BounceObstacle[] m_bounceObstacles;
	public VerticalObstacle[] m_verticalObstacles;
	public AirObstacle[] m_airObstacles;

	private ObjectPool<GameObject> m_warningPool;
	private ObjectPool<GameObject> m_girlPool;
	private Dictionary<ObstacleSubType, ObjectPool<GameObject>> m_groundPool;
	private Dictionary<ObstacleSubType, ObjectPool<GameObject>> m_bouncePool;
	private Dictionary<ObstacleSubType, ObjectPool<GameObject>> m_verticalPool;
	private Dictionary<ObstacleSubType, ObjectPool<GameObject>> m_airPool;
	/// <summary>
	/// Templates by difficulty in load order; indices into these lists travel through
	/// PlayerObstacleSequence.sequenceIndex and m_nextSequenceIndex.
	/// </summary>
	private Dictionary<ObstacleDifficulty, List<ObstacleSequence>> m_sequenceTemplates;
	/// <summary>
	/// Set by HandleSequenceStart and read by GenerateNextSequence after its delay; a second
	/// sequence starting before that delay ends overwrites the choice.
	/// </summary>
	private ObstacleDifficulty m_nextSequenceDifficulty;
	private int m_nextSequenceIndex;
	private ObstacleSequence m_preferredSequence;
	private List<PlayerObstacleSequence> m_runningSequences;
	private float m_girlTimer;
	private float m_difficultyTimer;

	void Awake()
	{
		CouchGameManager.Instance.GameStart += HandleGameStart;
		CouchGameManager.Instance.GameReset += HandleGameReset;

		m_sequenceTemplates = new Dictionary<ObstacleDifficulty, List<ObstacleSequence>>();
		// Every asset in the Data folder under Resources is cast to ObstacleSequence, so any other
		// asset type there throws InvalidCastException.
		UnityEngine.Object[] difficultySequenceList = Resources.LoadAll("Data");

		foreach (UnityEngine.Object subSequence in difficultySequenceList)
		{
			ObstacleSequence difficultySubSequence = (ObstacleSequence)subSequence;

			difficultySubSequence.Init();

			if (!m_sequenceTemplates.ContainsKey(difficultySubSequence.difficulty))
				m_sequenceTemplates.Add(difficultySubSequence.difficulty, new List<ObstacleSequence>());

			m_sequenceTemplates[difficultySubSequence.difficulty].Add(difficultySubSequence);
		}
	}

	private void HandleGameStart()
	{
		m_nextSequenceIndex = 0;
		m_nextSequenceDifficulty = CouchGameManager.Instance.CurrentDifficulty;
		// Begins with index 0 of the current difficulty; every later choice comes from
		// HandleSequenceStart.
		GenerateSequence(CouchGameManager.Instance.CurrentDifficulty, m_nextSequenceIndex);
	}

	private void HandleGameReset()
	{
		m_girlTimer = 0f;
		// Cancels any GenerateNextSequence still waiting, so no sequence spawns after the reset.
		StopAllCoroutines();

		// Iterates a copy because HandleSequenceComplete removes each sequence from
		// m_runningSequences; passing false keeps the kill screen from showing. m_runningSequences
		// is created in Start, so this handler needs Start to have run.
		foreach (PlayerObstacleSequence runningSequence in m_runningSequences.ToArray())
		{
			HandleSequenceComplete(runningSequence, false);
		}

		m_runningSequences.Clear();
	}

	private void Start()
	{
		m_runningSequences = new List<PlayerObstacleSequence>();
		m_warningPool = new ObjectPool<GameObject>(10, warningTemplate.gameObject, ObjectInit);

		int girlPoolSize = 18;

		m_girlPool = new ObjectPool<GameObject>(GirlFactory.GirlTemplate.gameObject, GirlFactory.InitGirl);

		for (int i = 0; i < girlPoolSize; i++)
		{
			// Cycles through the girl variants: if GIRL_COUNT were 6, the 18 girls would cover
			// variants 0 to 5 three times.
			GirlObject girl = GirlFactory.GetGirl(i % GirlFactory.GIRL_COUNT);
			girl.ObstacleDisabledCallback = HandleGirlDisabled;

			ObjectInit(girl.gameObject);
		}

		CreatePool(m_groundObstacles, 5, out m_groundPool);

		CreatePool(m_bounceObstacles, 10, out m_bouncePool);

		CreatePool(m_verticalObstacles, 5, out m_verticalPool);

		CreatePool(m_airObstacles, 10, out m_airPool);
	}

	private void HandleGirlDisabled(IPlayerObstacle girlObstacle)
	{
		GirlObject currentGirl = (GirlObject)girlObstacle;
		m_girlPool.Store(currentGirl.gameObject);
	}

	/// <summary>
	/// Pool init callback: parents the object under the generator with unit scale, then parks it.
	/// Obstacles sit at objectStart, initialized and disabled; warnings get the screen's top-right
	/// x and are disabled. Objects with neither component are only parented and scaled.
	/// </summary>
	private void ObjectInit(GameObject gameObject)
	{
		gameObject.transform.parent = transform;
		gameObject.transform.localScale = Vector3.one;

		if (gameObject.GetComponent<PlayerObstacleBase>() != null)
		{
			gameObject.transform.localPosition = objectStart.localPosition;
			gameObject.GetComponent<PlayerObstacleBase>().Init();
			gameObject.GetComponent<PlayerObstacleBase>().Disable();
		}
		else if (gameObject.GetComponent<ObstacleWarning>() != null)
		{
			gameObject.GetComponent<ObstacleWarning>().xPosition = CouchGameMain.ScreenLocalTopRight.x;
			gameObject.GetComponent<ObstacleWarning>().Disable();
		}
	}

	/// <summary>
	/// Builds one pool per subtype from a prefab array; bufferSize sets each pool's size except
	/// EXTRA_LIFE, which gets 2. Two prefabs with the same SubType make Dictionary.Add throw
	/// ArgumentException.
	/// </summary>
	private void CreatePool(PlayerObstacleBase[] obstacleArray, int bufferSize, out Dictionary<ObstacleSubType, ObjectPool<GameObject>> poolDictionary)
	{
		poolDictionary = new Dictionary<ObstacleSubType, ObjectPool<GameObject>>();

		for (int i = 0; i < obstacleArray.Length; i++)
		{
            int poolSize = bufferSize;

            if (obstacleArray[i].SubType == ObstacleSubType.EXTRA_LIFE)
                poolSize = 2;

			ObjectPool<GameObject> pool = new ObjectPool<GameObject>(poolSize, obstacleArray[i].gameObject, ObjectInit);
			poolDictionary.Add(obstacleArray[i].SubType, pool);
		}
	}

	/// <summary>
	/// Builds and starts the template at sequenceIndex in sequenceDifficulty's list; a missing
	/// difficulty throws KeyNotFoundException and an index out of range, including -1, throws
	/// ArgumentOutOfRangeException. Obstacles are drawn from the pools in list order: ground,
	/// bounce, vertical, then air.
	/// </summary>
	private void GenerateSequence(ObstacleDifficulty sequenceDifficulty, int sequenceIndex)
	{
		ObstacleSequence template = m_sequenceTemplates[sequenceDifficulty][sequenceIndex];
		List<IPlayerObstacle> sequenceObstacles = new List<IPlayerObstacle>();

		foreach (GroundObstacleConfig config in template.groundConfigs)
		{
			InitSequence(config, ref sequenceObstacles);
		}

		foreach (BounceObstacleConfig config in template.bounceConfigs)
		{
			InitSequence(config, ref sequenceObstacles);
		}

		foreach (VerticalObstacleConfig config in template.verticalConfigs)
		{
			InitSequence(config, ref sequenceObstacles);
		}

		foreach (AirObstacleConfig config in template.airConfigs)
		{
			InitSequence(config, ref sequenceObstacles);
		}

		PlayerObstacleSequence playerSequence = new PlayerObstacleSequence(sequenceObstacles, template.HighestOrder, objectStart.localPosition);
		playerSequence.assetName = template.name;
		playerSequence.sequenceName = template.sequenceName;
		playerSequence.sequenceIndex = sequenceIndex;
		playerSequence.difficulty = template.difficulty;
		playerSequence.obstacleInterval = template.obstacleInterval;

		m_runningSequences.Add(playerSequence);

		// Callbacks must be wired before EnableObstacles, which at once fires SequenceStart and
		// enables order 0; with HighestOrder 0 it also fires SequenceGenerated straight away.
		playerSequence.SequenceStart = HandleSequenceStart;
		playerSequence.SequenceGenerated = HandleSequenceGenerated;
		playerSequence.SequenceComplete = HandleSequenceComplete;

		playerSequence.EnableObstacles();
	}

	/// <summary>
	/// Takes one pooled obstacle for a config and applies its values. startY and speedScale come
	/// from the config unless they are 0 or -1, when the template's value is used: speedScale -1
	/// gives the template's, 1.5 gives 1.5. Type-specific fields override only when nonzero, so a
	/// config cannot set them to exactly 0. A subtype with no pool throws KeyNotFoundException; a
	/// MainType matching no case adds nothing.
	/// </summary>
	private void InitSequence(ObstacleConfig obstacleConfig, ref List<IPlayerObstacle> sequenceObstacles)
	{
		ObstacleType mainType = obstacleConfig.MainType;

		switch (mainType)
		{
		case ObstacleType.GROUND:
			GroundObstacleConfig groundObstacleConfig = (GroundObstacleConfig)obstacleConfig;
			GameObject groundObstacleGameObject = m_groundPool[groundObstacleConfig.Template.SubType].New();

			GroundObstacle groundObstacle = groundObstacleGameObject.GetComponent<GroundObstacle>();
			groundObstacle.Order = groundObstacleConfig.order;
			groundObstacle.startY = (groundObstacleConfig.startY != 0 && groundObstacleConfig.startY != -1) ? groundObstacleConfig.startY : groundObstacleConfig.template.startY;
			groundObstacle.m_speedScale = (obstacleConfig.speedScale != 0 && obstacleConfig.speedScale != -1) ? groundObstacleConfig.speedScale : groundObstacleConfig.template.SpeedScale;

			sequenceObstacles.Add(groundObstacle);
			break;
		case ObstacleType.BOUNCE:
			BounceObstacleConfig bounceObstacleConfig = (BounceObstacleConfig)obstacleConfig;
			GameObject bounceObstacleGameObject = m_bouncePool[bounceObstacleConfig.template.subType].New();

			BounceObstacle bounceObstacle = bounceObstacleGameObject.GetComponent<BounceObstacle>();
			BounceObstacle bounceObstacleTemplate = (BounceObstacle)obstacleConfig.Template;

			bounceObstacle.Order = bounceObstacleConfig.order;
			bounceObstacle.startY = (bounceObstacleConfig.startY != 0 && bounceObstacleConfig.startY != -1) ? bounceObstacleConfig.startY : bounceObstacleConfig.template.startY;
			bounceObstacle.m_speedScale = (bounceObstacleConfig.speedScale != 0 && bounceObstacleConfig.speedScale != -1) ? bounceObstacleConfig.speedScale : bounceObstacleTemplate.SpeedScale;
			bounceObstacle.bounceTime = (bounceObstacleConfig.bounceTime != 0) ? bounceObstacleConfig.bounceTime : bounceObstacleTemplate.bounceTime;
			bounceObstacle.bounceHeight = (bounceObstacleConfig.bounceHeight != 0) ? bounceObstacleConfig.bounceHeight : bounceObstacleTemplate.bounceHeight;
			// bounceType always comes from the config, with no fallback to the template.
			bounceObstacle.bounceType = bounceObstacleConfig.bounceType;

			sequenceObstacles.Add(bounceObstacle);
			break;
		case ObstacleType.VERTICAL:
			VerticalObstacleConfig verticalObstacleConfig = (VerticalObstacleConfig)obstacleConfig;
			GameObject verticalObstacleGameObject = m_verticalPool[verticalObstacleConfig.template.subType].New();

			VerticalObstacle verticalObstacle = verticalObstacleGameObject.GetComponent<VerticalObstacle>();
			VerticalObstacle verticalObstacleTemplate = (VerticalObstacle)obstacleConfig.Template;

			verticalObstacle.Order = verticalObstacleConfig.order;
			verticalObstacle.startY = (verticalObstacleConfig.startY != 0 && verticalObstacleConfig.startY != -1) ? verticalObstacleConfig.startY : verticalObstacleConfig.template.startY;
			verticalObstacle.m_speedScale = (verticalObstacleConfig.speedScale != 0 && verticalObstacleConfig.speedScale != -1) ? verticalObstacleConfig.speedScale : verticalObstacleConfig.template.SpeedScale;
			verticalObstacle.normExtensionValue = (verticalObstacleConfig.extensionValue != 0) ? verticalObstacleConfig.extensionValue : verticalObstacleTemplate.normExtensionValue;
			verticalObstacle.objectFlightTime = (verticalObstacleConfig.objectFlightTime != 0) ? verticalObstacleConfig.objectFlightTime : verticalObstacleTemplate.objectFlightTime;
			verticalObstacle.yHeight = (verticalObstacleConfig.objectYHeight != 0) ? verticalObstacleConfig.objectYHeight : verticalObstacleTemplate.yHeight;

			sequenceObstacles.Add(verticalObstacle);
			break;
		case ObstacleType.AIR:
			AirObstacleConfig airObstacleConfig = (AirObstacleConfig)obstacleConfig;
			GameObject airObstacleGameObject = m_airPool[obstacleConfig.SubType].New();

			AirObstacle airObstacle = airObstacleGameObject.GetComponent<AirObstacle>();
			AirObstacle airObstacleTemplate = (AirObstacle)obstacleConfig.Template;

			airObstacle.Order = airObstacleConfig.order;
			airObstacle.startY = (airObstacleConfig.startY != 0 && airObstacleConfig.startY != -1) ? airObstacleConfig.startY : airObstacleConfig.template.StartY;
			airObstacle.m_speedScale = (airObstacleConfig.speedScale != 0 && airObstacleConfig.speedScale != -1) ? airObstacleConfig.speedScale : airObstacleConfig.template.SpeedScale;
			airObstacle.minOscillationMagnitude = (airObstacleConfig.minOscillationMagnitude != 0) ? airObstacleConfig.minOscillationMagnitude : airObstacleTemplate.minOscillationMagnitude;
			airObstacle.maxOscillationMagnitude = (airObstacleConfig.maxOscillationMagnitude != 0) ? airObstacleConfig.maxOscillationMagnitude : airObstacleTemplate.maxOscillationMagnitude;
			airObstacle.minOscillationFrequency = (airObstacleConfig.minOscillationFrequency != 0) ? airObstacleConfig.minOscillationFrequency : airObstacleTemplate.minOscillationFrequency;
			airObstacle.maxOscillationFrequency = (airObstacleConfig.maxOscillationFrequency != 0) ? airObstacleConfig.maxOscillationFrequency : airObstacleTemplate.maxOscillationFrequency;

			sequenceObstacles.Add(airObstacle);
			break;
		}
	}

	/// <summary>
	/// Returns early once the game is over, which freezes sequence timers and girl spawns.
	/// </summary>
	private void Update() 
	{
		if (CouchGameManager.Instance.IsGameOver)
			return;

		for (int i = 0; i < m_runningSequences.Count; i++)
		{
			m_runningSequences[i].UpdateSequence(Time.deltaTime);
		}

		// Girl time stops accumulating once the kill screen is reached.
		if (!CouchGameManager.Instance.IsKillScreenReached)
			m_girlTimer += Time.deltaTime;

		// The timer resets to 0 rather than keeping the overshoot: with girlInterval 2 and 0.5 s
		// frames, 2.0 is not above 2, so the spawn comes on the fifth frame at 2.5.
		if (m_girlTimer > girlInterval)
		{
			m_girlTimer = 0f;
			GirlObject girl = m_girlPool.New().GetComponent<GirlObject>();
			girl.transform.localPosition = objectStart.localPosition;
			girl.Enable();
			girl.ObstacleDisabledCallback = HandleGirlDisabled;
		}
	}

	/// <summary>
	/// Runs when a sequence enables its first order and picks what follows it, storing the choice
	/// in m_nextSequenceDifficulty and m_nextSequenceIndex and the delay in the sequence's
	/// nextSequenceInterval. An extra-life sequence takes priority whenever CheckExtraLife returns
	/// true.
	/// </summary>
	private void HandleSequenceStart(PlayerObstacleSequence currentObstacleSequence)
	{
		ObstacleSequence template = m_sequenceTemplates[currentObstacleSequence.difficulty][currentObstacleSequence.sequenceIndex];

		if (template.extraLifeSequence != null)
		{
			if (CouchGameManager.Instance.CheckExtraLife())
			{
				// The linked asset must be one loaded from Data under its own difficulty;
				// otherwise IndexOf gives -1 and GenerateSequence throws later.
				m_nextSequenceIndex = m_sequenceTemplates[template.extraLifeSequence.difficulty].IndexOf(template.extraLifeSequence);
				m_nextSequenceDifficulty = template.extraLifeSequence.difficulty;
				currentObstacleSequence.nextSequenceInterval = template.extraLifeIntervalOverride;
				return;
			}
		}

		// follow up sequence determined by random factor, or if sequence requests it
		bool hasFollowUpSequence = template.followUpSequences.Count > 0;

		// Random.Range with ints excludes the max, giving 0, 1 or 2; only 0 skips, so a skippable
		// follow-up still runs two times in three. Without canSkipFollowUp the value is fixed at
		// 1.
		int randomNumber = template.canSkipFollowUp ? UnityEngine.Random.Range(0, 3) : 1;

		if (hasFollowUpSequence && randomNumber != 0)
		{
			List<ObstacleSequence> followUpSequences = template.followUpSequences;
			ObstacleSequence followUpSequence = followUpSequences[UnityEngine.Random.Range(0, followUpSequences.Count)];

			m_nextSequenceIndex = m_sequenceTemplates[followUpSequence.difficulty].IndexOf(followUpSequence);
			m_nextSequenceDifficulty = followUpSequence.difficulty;
			currentObstacleSequence.nextSequenceInterval = template.followUpIntervalOverride;
		}
		else
		{
			// Fallback: any sequence of the current difficulty, chosen uniformly, with the global
			// interval.
			m_nextSequenceIndex = UnityEngine.Random.Range(0, m_sequenceTemplates[CouchGameManager.Instance.CurrentDifficulty].Count);
			m_nextSequenceDifficulty = CouchGameManager.Instance.CurrentDifficulty;
			currentObstacleSequence.nextSequenceInterval = CouchGameManager.Instance.GlobalSequenceInterval;
		}
	}

	/// <summary>
	/// Called once the sequence has enabled its last order; the delay is the interval
	/// HandleSequenceStart stored.
	/// </summary>
	private void HandleSequenceGenerated(PlayerObstacleSequence currentObstacleSequence)
	{
		StartCoroutine(GenerateNextSequence(currentObstacleSequence.nextSequenceInterval));
	}

	private IEnumerator GenerateNextSequence(float delay)
	{
		yield return new WaitForSeconds(delay);

		// Checks game over again because it may have ended during the wait.
		if (! CouchGameManager.Instance.IsGameOver)
			GenerateSequence(m_nextSequenceDifficulty, m_nextSequenceIndex);

		yield return null;
	}

    private void HandleWarningEnded(GameObject obstacleWarning)
	{
		m_warningPool.Store(obstacleWarning);
	}

	/// <summary>
	/// Runs when every obstacle of a sequence has been disabled, and for each running sequence on
	/// reset. Each obstacle goes back to the pool for its kind and subtype; Clean then drops the
	/// sequence's callbacks and obstacle list.
	/// </summary>
	private void HandleSequenceComplete(PlayerObstacleSequence currentObstacleSequence, bool isLastSequence)
	{
		m_runningSequences.Remove(currentObstacleSequence);

		foreach (IPlayerObstacle playerObstacle in currentObstacleSequence.obstacles)
		{
			// GetType().ToString() gives the full type name, which for these global-namespace
			// classes is the bare class name; only these four exact names reach a pool.
			string type = playerObstacle.GetType().ToString();

			switch (type)
			{
			case "GroundObstacle":
				m_groundPool[playerObstacle.SubType].Store(playerObstacle.ObjectTransform.gameObject);
				break;
			case "BounceObstacle":
				m_bouncePool[playerObstacle.SubType].Store(playerObstacle.ObjectTransform.gameObject);
				break;
			case "VerticalObstacle":
				m_verticalPool[playerObstacle.SubType].Store(playerObstacle.ObjectTransform.gameObject);
				break;
			case "AirObstacle":
				m_airPool[playerObstacle.SubType].Store(playerObstacle.ObjectTransform.gameObject);
				break;
			}
		}

		currentObstacleSequence.Clean();

		if (isLastSequence)
			CouchGameManager.Instance.ShowKillScreen();
	}
}
