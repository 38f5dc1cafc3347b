/*
 * Holds the state of a run in one shared instance: score, distance, lives, retries, cool-down and
 * difficulty. Screens and game objects raise its public Action fields, and the constructor
 * subscribes private handlers to GirlCollected, GameStart, GameOver, GameReset and ShowKillScreen
 * so those events also update this state. Init must run before play because it builds the slope
 * data and loads best score, retries and cool-down from PlayerPrefs. Update, called each step,
 * turns LevelSpeed into score and moves difficulty forward on a timer, while each game start uses
 * a retry and a persisted cool-down refills them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using GameAnalyticsSDK;

public sealed class CouchGameManager
{
	/// <summary>
	/// Number of games granted when retries are refilled, and also the starting count when no
	/// retries value has been saved yet.
	/// </summary>
	private const int RETRIES_REFILL_VAL = 25;
	/// <summary>
	/// IncrementScore clamps the score to this value, and reaching it sets the kill-screen flag
	/// that stops Update.
	/// </summary>
	public const int SCORE_CAP = 999913;
	public const int CONGRATS_SCREEN_THRESHOLD = 130000;
	/// <summary>
	/// An extra life is offered on every thirteenth girl collected (13, 26, 39...), as long as
	/// lives are below MAX_LIVES.
	/// </summary>
	public const int EXTRA_LIFE_GIRL_COUNT = 13;
	public const int MAX_LIVES = 13;
	/// <summary>
	/// Seconds of cool-down started when retries reach zero; SaveCoolDown also uses it as the
	/// offset in the stored timestamp.
	/// </summary>
	public const float COOL_DOWN_TIME_START_VAL = 300f;
	
	private const string PREFS_BEST_SCORE_KEY = "mpref1";
	private const string PREFS_RETRIES_KEY = "mpref2";
	private const string PREFS_COOL_DOWN_TIMESTAMP_KEY = "mpref3";
	
	// Hack for people that want infinite play
	public static bool DEBUG_GAME_OVER = false;
	
	// Hack for QA to shorten game session time
	public static bool THERE_WILL_BE_BLOOD = false;

	/// <summary>
	/// Created by the static initializer, so the private constructor and its event subscriptions
	/// run once, before the first use of Instance.
	/// </summary>
	private static readonly CouchGameManager m_instance = new CouchGameManager();
	
	#region Data
	private SlopeInfo m_slopeInfo;
	public SlopeInfo Slope { get { return m_slopeInfo; } }

	public float LevelSpeed { get; set; }

	private float m_globalSequenceInterval;
	public float GlobalSequenceInterval { get { return m_globalSequenceInterval; } }
	
	private int m_girlsCollected;
	public int GirlsCollected { get { return m_girlsCollected; } }
	
	/// <summary>
	/// Accumulates LevelSpeed * fixedDeltaTime; each time it reaches 1, one score step is taken and
	/// it resets to zero, dropping any excess.
	/// </summary>
	private float m_distanceByTime; // hack to control when distance is changed using fixedTimeStep
	
	private int m_distanceTravelled;
	public int DistanceTravelled { get { return m_distanceTravelled; } }
	
	private int m_playerScore;
	public int PlayerScore { get { return m_playerScore; } }
	
	private int m_bestScore;
	public int BestScore { get { return m_bestScore; } }
	
	private int m_playerLives;
	public int PlayerLives { get { return m_playerLives; } }
	
	private int m_retries;
	public int Retries { get { return m_retries; } }

	private float m_coolDownTime;
	public float CoolDownTime { get { return m_coolDownTime; } }

	private ObstacleDifficulty m_currentDifficulty;
	public ObstacleDifficulty CurrentDifficulty { get { return m_currentDifficulty; } }

	public bool UseWarnings { get { return false; } }

	private float m_difficultyTimer;
	private float m_currentDifficultyTime;

	/// <summary>
	/// Seconds each difficulty lasts, filled in the constructor; Update looks up the next level's
	/// entry each time it moves up a level.
	/// </summary>
	private Dictionary<ObstacleDifficulty, int> m_difficultyTimeThresholds;
	#endregion
	
	#region Actions
	/// <summary>
	/// Apart from CoolDownComplete, the callers shown here invoke these fields without a null
	/// check, so such an event needs at least one subscriber before it fires.
	/// </summary>
	public Action<GameObject> PlayerCollision;
	public Action<GirlObject> GirlCollected;
	public Action LifeSubtracted;
	public Action AddExtraLife;
	public Action PurchaseScreen;
	public Action Share;
	public Action ShareCongrats;
	public Action ShareKillScreen;
	public Action GameStart;
	public Action GameOver;
	public Action GameReset;
	public Action StartScreen;
	public Action ResultsScreen;
	public Action Settings;
	public Action Credits;
	public Action ShowKillScreen;
	public Action ShowKillScreenCongrats;
	public Action Followback;
	public Action Leaderboards;
	public Action Rate;
	public Action Restore;
	public Action<string> RestoreFinished;
	public Action Sound;
	public Action Music;
	public Action CoolDownComplete;

	public Action CloseCongrats;
	public Action CloseFollowback;
	public Action SubmitFollowback;
	public Action BackToCongrats;
	public Action CloseCredits;
	public Action CloseKillScreen;

	public Action ShowBellesWar;
	#endregion
	
	#region Properties
	public bool IsGameOver
	{
		get { return m_gameOver; }
	}

	public bool IsKillScreenReached
	{
		get { return m_killScreenReached; }
	}

	public bool KillScreenActive
	{
		get { return m_killScreenActive; }
	}
	#endregion

	#region Events
	private bool m_placeExtraLife = false;
	private bool m_gameOver = false;	// used to preserve player score on game reset
	private bool m_killScreenReached = false;
	private bool m_killScreenActive = false;	// used to stop movement of main char

	/// <summary>
	/// Advances by Time.fixedDeltaTime rather than the frame delta, so each call counts as one
	/// fixed step whatever the frame rate.
	/// </summary>
	public void Update()
	{
		// once the score cap is hit, the game session ends
		if(m_killScreenReached)
		{
			return;
		}
		
		// Example: LevelSpeed 10 with a fixed step of 0.02 adds 0.2 per call, so a score step
		// happens on every fifth call.
		m_distanceByTime += LevelSpeed * Time.fixedDeltaTime;
		
		if(m_distanceByTime >= 1f)
		{
			m_distanceByTime = 0f;
			IncrementScore();
		}
		
		// hack to enforce a "locked in" time length for each difficulty level
		if(m_currentDifficulty != ObstacleDifficulty.HARD)
		{
			m_difficultyTimer += Time.fixedDeltaTime;
			if(m_difficultyTimer > m_currentDifficultyTime)		// go to the next level
			{
				// Moves up a level by casting to int and adding one, so the order of the enum
				// values sets the order of levels; EASY lasts just over 91 seconds, then MEDIUM
				// just over 180, and HARD stays.
				int temp = (int)m_currentDifficulty;
				++temp;
				m_currentDifficulty = (ObstacleDifficulty)temp;
				m_difficultyTimer = 0f;
				m_currentDifficultyTime = m_difficultyTimeThresholds[m_currentDifficulty];
			}
		}
	}
	
	private void IncrementScore()
	{
			m_distanceTravelled += 1;
			// Each step is worth one point plus the girls collected, so with 4 girls a step adds 5
			// points.
			m_playerScore += 1 + m_girlsCollected;
			
			if(m_playerScore >= SCORE_CAP)	// once the user has reached the score cap ths session is over.
											// Note: this is done to mitigate risk of combatting Apple's policies of a user "playing" in a session that loads in the background.
			{
				m_playerScore = SCORE_CAP;
				m_killScreenReached = true;
			}
	}

	public void SetLives(int lives)
	{
		m_playerLives = lives;
	}

	/// <summary>
	/// Decrements with no floor; nothing here reacts to reaching zero lives beyond invoking
	/// LifeSubtracted.
	/// </summary>
	public void SubtractLife()
	{
		--m_playerLives;
		LifeSubtracted();
	}
	
	private void ExtraLifeEnabled()
	{
		m_placeExtraLife = true;
	}
	
	/// <summary>
	/// Adds a life without comparing to MAX_LIVES; that limit is checked earlier, when
	/// HandleGirlCollected decides whether to place the extra life.
	/// </summary>
	public void ExtraLifeAttained(GameObject heartObject)
	{
		m_playerLives++;
		AddExtraLife();
	}

	/// <summary>
	/// Only the step from 1 to 0 starts the cool-down; the new count is saved in every case, after
	/// the cool-down is stored.
	/// </summary>
	private void SubtractRetry()
	{
		m_retries--;
		if(m_retries == 0)
		{
			AnalyticsManager.instance.AppFlowRetriesDepleted();
			StartCoolDown();
		}

		SaveRetries();
	}
	
	private void RefillRetries()
	{
		m_retries = RETRIES_REFILL_VAL;
		SaveRetries();
	}

	private void SaveRetries()
	{
		PlayerPrefs.SetInt(PREFS_RETRIES_KEY, m_retries);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Clamps at zero and reacts only when the time goes from positive to zero, so later calls
	/// after expiry do nothing and the refill and the cleared save run once.
	/// </summary>
	public void DecrementCoolDown(float deltaTime)
	{
		float temp = m_coolDownTime;
		m_coolDownTime = Mathf.Clamp(m_coolDownTime - deltaTime, 0f, float.MaxValue);

		// user has reached the end of the cool down time
		if(temp > 0 && m_coolDownTime == 0)
		{
			if(CoolDownComplete != null)
			{
				CoolDownComplete();
			}
			
			RefillRetries();
			// m_coolDownTime is now zero, so SaveCoolDown writes an empty string, which
			// LoadCoolDown reads as no active cool-down.
			SaveCoolDown();
		}
	}
	
	private void StartCoolDown()
	{
		m_coolDownTime = COOL_DOWN_TIME_START_VAL;
		SaveCoolDown();
	}

	private DateTime m_epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);	// required for epoch calc

	// when the user exits the cool down timer mid progress, the system will store a "new" start epoch to substract from
	public void SaveCoolDown()
	{
		// Stores a virtual start time in Unix seconds rather than the time left. Example: with 120
		// s left at time 1000 it stores 1000 + 120 - 300 = 820, and LoadCoolDown later subtracts
		// that value from the current time to get the time elapsed.
		string val = string.Empty;
		if(m_coolDownTime > 0)
		{
			double currentEpoch = ((DateTime.UtcNow) - m_epochStart).TotalSeconds;
			double storeEpoch = currentEpoch + m_coolDownTime - (double)COOL_DOWN_TIME_START_VAL;

			val = storeEpoch.ToString();
		}

		PlayerPrefs.SetString(PREFS_COOL_DOWN_TIMESTAMP_KEY, val);
		PlayerPrefs.Save();
	}

	public void LoadCoolDown()
	{
		// PlayerPrefs.GetString returns an empty string when the key is absent, so a first launch
		// has no cool-down.
		string val = PlayerPrefs.GetString(PREFS_COOL_DOWN_TIMESTAMP_KEY);
		if(string.IsNullOrEmpty(val))
		{
			m_coolDownTime = 0f;
		}
		else
		{
			// Starts from the full 300 s, then DecrementCoolDown removes the time since the stored
			// start. Example: stored 820 and now 1100 gives 280 elapsed and 20 s left; if 300 s or
			// more have passed, the time reaches zero and retries refill at once.
			m_coolDownTime = COOL_DOWN_TIME_START_VAL;

			double timestamp = 0;
			if(double.TryParse(val, out timestamp))
			{
				double currentEpoch = ((DateTime.UtcNow) - m_epochStart).TotalSeconds;
				double epochDelta = currentEpoch - timestamp;
				
				DecrementCoolDown((float)epochDelta);
			}
			else
			{
				// When the stored text cannot be parsed, the full 300 s cool-down stays in effect.
				Debug.LogError("Error reading cool down timestamp from player preferences.");
			}
		}
	}
	
	public int GetGirlsOnCouchMax()
	{
		return 10;
	}
	#endregion
	
	#region Events
	private void HandleGirlCollected(GirlObject girl)
	{
		m_girlsCollected++;
		// m_placeExtraLife is a one-shot flag that CheckExtraLife consumes, so while one extra
		// life is pending a second one is not set.
		if(m_placeExtraLife == false && m_girlsCollected % EXTRA_LIFE_GIRL_COUNT == 0 && m_playerLives < MAX_LIVES) // can only have 13 lives left
		{
			m_placeExtraLife = true;
		}

		AnalyticsManager.instance.AppFlowGirlPickedUp();
	}
	
	/// <summary>
	/// Reads and clears the flag, so only the first caller after it is set gets true.
	/// </summary>
	public bool CheckExtraLife()
	{
		if(m_placeExtraLife == true)
		{
			m_placeExtraLife = false;
			return true;
		}
		return false;
	}
	
	private void HandleGameStart()
	{
		m_placeExtraLife = false;
		m_gameOver = false;

		m_difficultyTimer = 0f;
		m_currentDifficulty = ObstacleDifficulty.EASY;
		m_currentDifficultyTime = m_difficultyTimeThresholds[m_currentDifficulty];

		// Players who own UNLIMITED_RETRIES skip the decrement, so their retry count and cool-down
		// are left unchanged.
		if(PurchaseManager.Instance.LocalPurchaseData[LocalProductIdentifier.UNLIMITED_RETRIES].isPurchased == false)
		{
			SubtractRetry();
		}
	}
	
	/// <summary>
	/// The best score is written to PlayerPrefs only when the run beats it.
	/// </summary>
	private void HandleGameOver()
	{
		m_gameOver = true;
		if(m_playerScore > m_bestScore)
		{
			m_bestScore = m_playerScore;
			PlayerPrefs.SetInt(PREFS_BEST_SCORE_KEY, m_bestScore);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Clears the counters and kill-screen flags for the run; difficulty and the pending extra life
	/// are reset in HandleGameStart, and lives are set through SetLives.
	/// </summary>
	private void HandleGameReset()
	{
		m_gameOver = true;
		m_playerScore = 0;
		m_distanceTravelled = 0;
		m_girlsCollected = 0;
		m_killScreenReached = false;
		m_killScreenActive = false;
	}

	private void HandleShowKillScreen()
	{
		m_killScreenActive = true;
	}
	#endregion

	/// <summary>
	/// The thresholds are in seconds, matching the fixedDeltaTime sum kept in m_difficultyTimer.
	/// </summary>
	private CouchGameManager()
	{
		m_difficultyTimeThresholds = new Dictionary<ObstacleDifficulty, int>();
		m_difficultyTimeThresholds.Add(ObstacleDifficulty.EASY, 91);
		m_difficultyTimeThresholds.Add(ObstacleDifficulty.MEDIUM, 180);
		m_difficultyTimeThresholds.Add(ObstacleDifficulty.HARD, 300);

		GirlCollected += HandleGirlCollected;
		
		GameStart += HandleGameStart;
		GameOver += HandleGameOver;
		GameReset += HandleGameReset;
		// added here in case kill screen is used when shopping at "PurchaseScreen"
		ShowKillScreen += HandleShowKillScreen;
	}

	public static CouchGameManager Instance
	{
		get
		{
			return m_instance;
		}
	}

	/// <summary>
	/// Leaves m_gameOver true, so the manager reports game over until GameStart clears it.
	/// </summary>
	public void Init(float levelSpeed, float globalInterval, float slopeAngle, Transform objectStart, Transform objectEnd)
	{
		m_gameOver = true;
		m_globalSequenceInterval = globalInterval;
		LevelSpeed = levelSpeed;
		
		float radianAngle = slopeAngle * Mathf.PI / 180;	// need to use radians to calc slope
		float baseSize = 1.0f;
		
		// With run = -1, rise = sqrt(1/cos² - 1) = tan(angle), so slope = -tan(angle). Example: 30
		// degrees gives rise about 0.577 and slope about -0.577, a line through the origin that
		// falls as x grows.
		float hypotenuse = baseSize / Mathf.Cos(radianAngle);		// this is the actual ground track
		float run = -baseSize;
		float rise = Mathf.Sqrt(Mathf.Pow(hypotenuse, 2.0f) - Mathf.Pow(run, 2.0f));
		float slope = rise / run;
		float yIntercept = 0;	// zero since exact center
		
		m_slopeInfo = new SlopeInfo();
		m_slopeInfo.angle = slopeAngle;
		m_slopeInfo.slope = slope;
		m_slopeInfo.rise = rise;
		m_slopeInfo.run = run;
		m_slopeInfo.yIntercept = yIntercept;
		m_slopeInfo.objectStart = objectStart;
		m_slopeInfo.objectEnd = objectEnd;

		m_bestScore = PlayerPrefs.GetInt(PREFS_BEST_SCORE_KEY);
		// The default makes a first launch start with a full 25 retries; a missing best score
		// reads as 0.
		m_retries = PlayerPrefs.GetInt(PREFS_RETRIES_KEY, RETRIES_REFILL_VAL);

		LoadCoolDown();
	}

	public Vector3 GetSlopePositionFromPathValue(float pathValue)
	{
		// Maps pathValue to a fraction of the distance from objectStart to objectEnd and steps
		// that far to the left of objectStart's x. Example: a span of 10 and pathValue 0.5 give x
		// = start.x - 5, and y then comes from the slope line.
		float distance = (m_slopeInfo.objectEnd.localPosition - m_slopeInfo.objectStart.localPosition).magnitude * pathValue;
		return GetSlopePosition(m_slopeInfo.objectStart.localPosition.x - distance);
	}

	public Vector3 GetSlopePosition(float x)
	{
		float slope = m_slopeInfo.slope;
		float yIntercept = m_slopeInfo.yIntercept;
		// y follows the line y = slope * x + yIntercept and z is always 0, so a returned point
		// lies on the slope whatever the start object's own y.
		float y = slope * x + yIntercept;
		return new Vector3(x, y, 0);
	}
}
