/*
 * The scene's entry MonoBehaviour: it connects CouchGameManager events to UI screens, audio,
 * sign-in and analytics calls. Awake sets up physics layers, frame rate, screen-derived static
 * geometry, the slope tilt and the manager, then subscribes its handlers. Update runs TrueStart on
 * the second frame to initialize and hide the screens, start the audio and play the intro. The end
 * of the intro loads purchase data, and that load unlocks game access. FixedUpdate drives
 * CouchGameManager.Update during a run and counts the cooldown down after game over. Most handlers
 * slide one screen out and another in.
 */
using System.Collections;
using UnityEngine;

public class CouchGameMain : MonoBehaviour
{
    // Statically referencable properties
    public static bool FORCE_CONGRATS = false;
    /// <summary>
    /// These static points and sizes are filled by ResizeToScreen so other classes can read camera
    /// and object bounds without holding a reference to this component.
    /// </summary>
    public static Vector3 ObjectWorldStartPoint;
    public static Vector3 ObjectWorldEndPoint;
    public static Vector3 ObjectLocalStartPoint;
    public static Vector3 ObjectLocalEndPoint;
    public static Vector3 ScreenWorldTopRight;
    public static Vector3 ScreenWorldBottomLeft;
    public static Vector3 ScreenLocalTopRight;
    public static Vector3 ScreenLocalBottomLeft;
    public static float ScreenWorldWidth;
    public static float ScreenWorldHeight;
    public static Rect CameraRect;

    // Misc info
    public static Vector3 START_POSITION = new Vector3(-2.6f, -2.4f, 0f);
    /// <summary>
    /// Caps how many collected girls lengthen the wait before the results screen appears.
    /// </summary>
    public const float MAX_GIRLS = 10f;

    // UI items
    public UIRoot uiRoot;
    public CouchHud hud;
    public CouchLives lifeMeter;
    public Transform objectStartPoint;
    public Transform objectEndPoint;
    public UITexture aspectBoundaries;
    public CouchGameStartScreen startScreen;
    public UITexture fadedBlackBG;
    public CouchBuyScreen buyScreen;
    public ResultsScreen resultsScreen;
    public SettingsScreen settingsScreen;
    public CreditsScreen creditsScreen;
    public KillScreen killScreen;
    public CongratsScreen congratsScreen;
    public FollowbackScreen followbackScreen;
    public MessageManager messageManager;

    // Other control items
    public GameObject backgroundPlane;
    public GameObject gameWorldContainer;
    public SignInManager signInManager;
    [HideInInspector]
    public PlayerCouch playerCouch;
    public Collider2D[] walls;
    public GameObject girlSurface;

    public float initialLevelSpeed = 5f;
    public float globalSequenceInterval;
    public float slopeAngle = 2.5f;

    /// <summary>
    /// Set by HandleGameStart and cleared by HandleGameOver; CouchGameManager.Update runs only
    /// while it is set.
    /// </summary>
    private bool m_gameStarted = false;
    /// <summary>
    /// 0 before the first Update, 1 after it, and 2 once TrueStart has run. FixedUpdate does
    /// nothing until it reaches 2.
    /// </summary>
    private int m_startupFrame;

    [SerializeField]
    private PartyBus m_partyBus;

    private void Awake()
    {
        // Static fields keep their values across scene loads, so this is reset each time the
        // component wakes.
        FORCE_CONGRATS = false;
        if (signInManager != null)
        {
            signInManager.Initialize();
        }

        InputController.Init();

        // Objects on the Girls and Player layers no longer collide with objects on the
        // PlayerAttach layer.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Girls"), LayerMask.NameToLayer("PlayerAttach"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("PlayerAttach"));

        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // This runs before CouchGameManager.Init, so the static screen and object points are
        // already filled when Init is called.
        ResizeToScreen();
        ApplySlopeToObjects();

        // Initialize game manager with slope angle
        CouchGameManager.Instance.Init(initialLevelSpeed, globalSequenceInterval, slopeAngle, objectStartPoint, objectEndPoint);

        // Subscribe to game manager events
        CouchGameManager.Instance.PurchaseScreen += HandlePurchaseScreen;
        CouchGameManager.Instance.GameStart += HandleGameStart;
        CouchGameManager.Instance.GameOver += HandleGameOver;
        CouchGameManager.Instance.GameReset += HandleGameReset;

        CouchGameManager.Instance.Settings += HandleSettings;
        CouchGameManager.Instance.StartScreen += HandleStartScreen;

        // We can also expose this event to the Results screen if we need a special transition
        CouchGameManager.Instance.ResultsScreen += HandleResultsScreen;

        CouchGameManager.Instance.Credits += HandleCredits;
        CouchGameManager.Instance.ShowKillScreenCongrats += HandleShowKillScreenCongrats;
        CouchGameManager.Instance.CloseCredits += HandleCloseCredits;
        CouchGameManager.Instance.CloseKillScreen += HandleCloseKillScreen;
        
        CouchGameManager.Instance.Leaderboards += HandleLeaderboards;
        CouchGameManager.Instance.Rate += HandleRate;
        CouchGameManager.Instance.ShowBellesWar += HandleBellesWar;
        CouchGameManager.Instance.Restore += HandleRestore;
        CouchGameManager.Instance.RestoreFinished += HandleRestoreFinished;
        CouchGameManager.Instance.Sound += HandleAudio;
        CouchGameManager.Instance.Music += HandleMusic;

        CouchGameManager.Instance.Followback += HandleFollowback;
        CouchGameManager.Instance.SubmitFollowback += HandleSubmitFollowback;
        CouchGameManager.Instance.BackToCongrats += HandleBackToCongrats;
        CouchGameManager.Instance.CloseCongrats += HandleCloseCongrats;
        CouchGameManager.Instance.CloseFollowback += HandleCloseFollowback;

        // Analytics tracking
        AnalyticsManager.instance.AppFlowGameLaunch();

        // Initially disable this, just in case it's enabled in the editor
        startScreen.Enable(false);
        gameWorldContainer.SetActive(false);

        // Set native resolution (Letterboxed, 16:9)
        Screen.SetResolution(1280, 720, true, 60);
    }

    private void ResizeToScreen()
    {
        // Retrieve screen sizes
        Ray bottomLeft = Camera.main.ViewportPointToRay(Vector3.zero);
        Ray topRight = Camera.main.ViewportPointToRay(Vector3.one);
        ScreenWorldWidth = topRight.origin.x - bottomLeft.origin.x;
        ScreenWorldHeight = topRight.origin.y - bottomLeft.origin.y;
        CameraRect = Camera.main.rect;

        // Resize game world wrapper so all objects can continue referencing the static background size
        Bounds bgBounds = backgroundPlane.renderer.bounds;
        float size = bgBounds.max.y - bgBounds.min.y;
        // Only height is matched. If the visible area is 10 units tall and the background is 12.5,
        // the scale is 0.8; horizontal fit then depends on the screen's aspect ratio.
        float scale = ScreenWorldHeight / size;
        gameWorldContainer.transform.localScale = new Vector3(scale, scale, 1f);
        buyScreen.transform.localScale = new Vector3(scale, scale, 1f);

        // Sets the game lengths accordingly
        ObjectWorldStartPoint = objectStartPoint.position;
        ObjectWorldEndPoint = objectEndPoint.position;
        ObjectLocalStartPoint = objectStartPoint.localPosition;
        ObjectLocalEndPoint = objectEndPoint.localPosition;
        ScreenWorldTopRight = topRight.origin;
        ScreenWorldBottomLeft = bottomLeft.origin;
        // MultiplyVector applies the container's rotation and scale but ignores its position, so
        // these local corners are not offset by where the container sits.
        ScreenLocalTopRight = gameWorldContainer.transform.worldToLocalMatrix.MultiplyVector(topRight.origin);
        ScreenLocalBottomLeft = gameWorldContainer.transform.worldToLocalMatrix.MultiplyVector(bottomLeft.origin);

        fadedBlackBG.SetDimensions(Screen.width, Screen.height);

        // Position life meter
        Vector3 pos = lifeMeter.transform.position;
        // The life meter is moved to the left edge of the camera view, and its y and z are kept.
        pos.x = bottomLeft.origin.x;
        lifeMeter.transform.position = pos;
    }

    private void ApplySlopeToObjects()
    {
        // Every active GameObject on the Slope layer gets its z rotation replaced with
        // -slopeAngle. The default 2.5 tilts each one 2.5 degrees clockwise, and any earlier
        // rotation is overwritten.
        GameObject[] objects = Object.FindObjectsOfType<GameObject>();

        foreach (var item in objects)
        {
            if (item.layer == LayerMask.NameToLayer("Slope"))
            {
                item.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -slopeAngle));
            }
        }
    }

    private void OnApplicationPause(bool isPaused)
    {
        // On resume: report to analytics, submit any followback form, and reload the cooldown. On
        // pause: report, then save the cooldown.
        if (!isPaused)
        {
            AnalyticsManager.instance.AppFlowGameResume();
            FollowbackScreen.SubmitFollowbackForm();
            CouchGameManager.Instance.LoadCoolDown();
        }
        else
        {
            AnalyticsManager.instance.AppFlowGamePause();
            CouchGameManager.Instance.SaveCoolDown();
        }
    }

    private void OnApplicationQuit()
    {
        AnalyticsManager.instance.AppFlowGameQuit();
        CouchGameManager.Instance.SaveCoolDown();
    }

    private void Start()
    {

    }

    private void Update()
    {
        // TrueStart runs in the second Update, not in Awake or Start, so one full frame passes
        // first.
        if (m_startupFrame == 0)
        {
            m_startupFrame++;
        }
        else if (m_startupFrame == 1)
        {
            TrueStart();
            m_startupFrame++;
        }
    }

    private void FixedUpdate()
    {
        // Nothing here runs until TrueStart has finished on the second frame.
        if (m_startupFrame == 2)
        {
            if (m_gameStarted)
            {
                CouchGameManager.Instance.Update();
            }

            if (CouchGameManager.DEBUG_GAME_OVER && Input.GetKeyDown(KeyCode.Space))
            {
                CouchGameManager.Instance.GameOver();
            }

            // The cooldown counts down only while the game is over, by Time.deltaTime each physics
            // step.
            if (CouchGameManager.Instance.CoolDownTime > 0f && CouchGameManager.Instance.IsGameOver)
            {
                CouchGameManager.Instance.DecrementCoolDown(Time.deltaTime);
            }
        }
    }

    private void TrueStart()
    {
        // Initialize GUIHelper instance
        GUIHelper.Instance.Init(uiRoot);

        // Initialize UI objects and disable
        CouchGameScreen.InitUI(aspectBoundaries);
        settingsScreen.Initialize();
        settingsScreen.Enable(false);
        creditsScreen.Initialize();
        creditsScreen.Enable(false);
        killScreen.Initialize();
        killScreen.Enable(false);
        resultsScreen.Initialize();
        resultsScreen.Enable(false);
        congratsScreen.Initialize();
        congratsScreen.Enable(false);
        followbackScreen.Initialize();
        followbackScreen.Enable(false);

        hud.Initialize();
        hud.Enable(false);

        messageManager.Init();

        // The game world stays hidden until HandlePurchaseScreen shows it.
        gameWorldContainer.SetActive(false);

        // Initialize Game Start Screen
        startScreen.Enable(true);
        startScreen.Initialize();
        startScreen.PlayIntro();
        startScreen.IntroComplete += HandleIntroComplete;

        // Make sure the audio manager instance is initialized
        AudioManager.Instance.Initialize();

        FollowbackScreen.SubmitFollowbackForm();
    }

    private void HandleIntroComplete()
    {
        if (signInManager != null)
        {
            signInManager.CheckSignIn();
        }

        // Subscribing before Init means a load event raised during Init still reaches the handler.
        PurchaseManager.Instance.LocalPurchaseDataLoaded += HandleLocalProductsLoaded;
        PurchaseManager.Instance.Init();

        AnalyticsManager.instance.AppFlowMainMenu();
    }
    
    private void HandleLocalProductsLoaded()
    {
        // Access to the game is opened only after local purchase data has loaded.
        startScreen.EnableGameAccess();

        if (PurchaseManager.Instance.LocalPurchaseData[LocalProductIdentifier.UNLIMITED_RETRIES].isPurchased)
        {
            // Give player unlimited retries
            resultsScreen.SetInfiniteRetries();
        }

        // The buy screen is initialized only now, after purchase data exists, and it stays hidden
        // until the purchase screen is requested.
        buyScreen.Initialize();
        buyScreen.Enable(false);
    }

    public void HandlePurchaseScreen()
    {
        // Disable both screens and enable buy couch
        fadedBlackBG.gameObject.SetActive(false);
        startScreen.Enable(false);
        buyScreen.Enable(true);
        gameWorldContainer.SetActive(true);

        // When the couch-select screen is reached from a finished run, the results screen slides
        // out.
        if (resultsScreen.isEnabled)
        {
            resultsScreen.TransitionOut(TransitionOutType.OUT_TO_RIGHT, 0.15f);
        }

        AnalyticsManager.instance.AppFlowCouchSelect();

        if (signInManager != null)
        {
            signInManager.AutoSignIn();
        }
    }

    private void HandleGameStart()
    {
        fadedBlackBG.gameObject.SetActive(false);
        resultsScreen.Enable(false);

        // Handle game start logic
        // Enable gameplay flag
        m_gameStarted = true;
        
        // Enable gameplay UI
        hud.Enable(true);
        lifeMeter.gameObject.SetActive(true);

        // Determine if we should reinstantiate player couch
        if (playerCouch == null || playerCouch.couchType != buyScreen.selectedCouchData.gameCouch.couchType)
        {
            if (playerCouch != null)
            {
                Destroy(playerCouch.gameObject);
            }
            
            playerCouch = Instantiate(buyScreen.selectedCouchData.gameCouch) as PlayerCouch;
        }

        // Disable bounding colliders so can fall past bottom
        foreach (var collider in walls)
        {
            collider.enabled = false;
        }

        // Set player's lives and initialize life meter
        CouchGameManager.Instance.SetLives(buyScreen.selectedCouchData.lives);
        lifeMeter.Init();
        
        // Parent player couch, enable physics, and disable buy couch
        playerCouch.transform.parent = gameWorldContainer.transform;
        playerCouch.transform.localScale = Vector3.one;
        playerCouch.transform.localPosition = START_POSITION;
        playerCouch.girlSurface = girlSurface.transform;
        playerCouch.GetComponent<PlayerCouch>().EnablePhysics();

        buyScreen.Enable(false);

        // Hacky asf since we don't have time to properly sync these
        if (buyScreen.selectedCouchData.productID == LocalProductIdentifier.DIRTY_PIG)
        {
            AudioManager.Instance.PlayRandomVO();
        }

        // This comes after the couch exists because its couchType names the event.
        AnalyticsManager.instance.AppFlowGameStart(playerCouch.couchType.ToString());
    }

    private void HandleGameOver()
    {
        // Enable bounding colliders so can rest against them
        foreach (var collider in walls)
        {
            collider.enabled = true;
        }

        // Disable gameplay flag
        m_gameStarted = false;

        // Show results screen
        StartCoroutine(ResultsSequence());

        int score = CouchGameManager.Instance.PlayerScore;
        // Submit player score to leaderboard
        if (signInManager != null)
        {
            signInManager.PostScore(score);
        }

        AnalyticsManager.instance.AppFlowGameComplete(score);
    }

    private IEnumerator ResultsSequence()
    {
        // The count is capped at MAX_GIRLS. For example, 4 girls wait 1.4 seconds, and 15 girls
        // are capped at 10 and wait 2 seconds.
        var girlsCollected = CouchGameManager.Instance.GirlsCollected > MAX_GIRLS ? MAX_GIRLS : CouchGameManager.Instance.GirlsCollected;
        float normalizedWaitTime = girlsCollected / MAX_GIRLS;
        yield return new WaitForSeconds(1.0f + normalizedWaitTime);

        hud.Enable(false);

        fadedBlackBG.gameObject.SetActive(true);
        resultsScreen.TransitionIn(TransitionInType.IN_FROM_BOTTOM, 0.25f);

        yield return null;
    }

    private void HandleGameReset()
    {
        // Disable UI elements
        fadedBlackBG.gameObject.SetActive(false);
        lifeMeter.gameObject.SetActive(false);
    }

    public void HandleFullscreen()
    {
        Screen.fullScreen = !Screen.fullScreen;
    }

    public void HandleSettings()
    {
        fadedBlackBG.gameObject.SetActive(true);

        // Each check is independent, so settings can be reached from credits, the start screen or
        // results, each with its own slide direction.
        if (creditsScreen.isEnabled)
        {
            creditsScreen.Enable(false);
            settingsScreen.TransitionIn(TransitionInType.IN_FROM_BOTTOM, 0.25f);
        }

        // From start screen
        if (startScreen.isEnabled)
        {
            startScreen.TransitionOut(TransitionOutType.OUT_TO_LEFT, 0.15f);
            settingsScreen.TransitionIn(TransitionInType.IN_FROM_RIGHT, 0.25f);
        }
        // From results screen
        if (resultsScreen.gameObject.activeSelf)
        {
            resultsScreen.TransitionOut(TransitionOutType.OUT_TO_BOTTOM, 0.15f);
            settingsScreen.TransitionIn(TransitionInType.IN_FROM_TOP, 0.25f);
        }
    }

    public void HandleStartScreen()
    {
        settingsScreen.TransitionOut(TransitionOutType.OUT_TO_RIGHT, 0.15f);
        startScreen.TransitionIn(TransitionInType.IN_FROM_LEFT, 0.25f);
    }

    public void HandleResultsScreen()
    {
        // Settings slides out only if it is showing; results then always slides in.
        if (settingsScreen.isEnabled)
        {
            settingsScreen.TransitionOut(TransitionOutType.OUT_TO_TOP, 0.15f);
        }

        // Other screens potentially to transition from later
        resultsScreen.TransitionIn(TransitionInType.IN_FROM_BOTTOM, 0.25f);
    }

    public void HandleCredits()
    {
        fadedBlackBG.gameObject.SetActive(true);
        hud.Enable(false);
        creditsScreen.Enable(true);
        
        // For now, animate from results screen only
        settingsScreen.TransitionOut(TransitionOutType.OUT_TO_TOP, 0.25f);

        // Opening credits switches the music to RENVOZA at volume 0.89.
        AudioManager.Instance.PlaySong(CouchGameSong.RENVOZA, 0.89f);
    }

    public void HandleShowKillScreenCongrats()
    {
        killScreen.Enable(true);
    }

    private void HandleCloseCredits()
    {
        creditsScreen.Enable(false);
        settingsScreen.TransitionIn(TransitionInType.IN_FROM_BOTTOM, 0.25f);

        // Closing credits goes back to the main track at the same volume.
        AudioManager.Instance.PlaySong(CouchGameSong.LORVEZA_CALVENO_JAM, 0.89f);
    }

    private void HandleCloseKillScreen()
    {
        killScreen.Enable(false);
    }

    public void HandleLeaderboards()
    {
        Debug.Log("HandleLeaderboards()");

        if (signInManager != null)
        {
            signInManager.DisplayLeaderboard();
        }
    }

    public void HandleRate()
    {
        Debug.Log("HandleRate()");
        UniRate.Instance.PromptIfNetworkAvailable();
    }

    public void HandleRestore()
    {
        settingsScreen.TransitionOut(TransitionOutType.OUT_TO_RIGHT, 0.15f);
        // Settings is hidden during the restore; RestoreMessage brings it back after the result
        // message is shown.
        PurchaseManager.Instance.RestorePurchases();
    }

    public void HandleBellesWar()
    {
    }

    private void HandleRestoreFinished(string message)
    {
        Debug.Log("[CouchGameMain HandleRestoreFinished]: " + message);
        StartCoroutine(RestoreMessage(message));
    }

    /// <summary>
    /// The restore result stays on screen for three seconds, then messages are cleared and settings
    /// slides back in from the right.
    /// </summary>
    private IEnumerator RestoreMessage(string message)
    {
        MessageManager.Instance.Message(message);
        yield return new WaitForSeconds(3.0f);
        MessageManager.Instance.ClearMessages();
        settingsScreen.TransitionIn(TransitionInType.IN_FROM_RIGHT, 0.25f);

        // For now, we only need to transition from the settings
        yield return null;
    }

    public void HandleAudio()
    {
        // Inverts the current static mute flag, so each call switches audio on or off.
        bool mute = !AudioManager.audioMuted;

        // Mute audio
        AudioManager.Instance.MuteAudio(mute);

        // Update appearance of buttons
        settingsScreen.UpdateSoundButtons();

        if (mute)
        {
            AnalyticsManager.instance.AppFlowSettingAudioOff();
        }
        else
        {
            AnalyticsManager.instance.AppFlowSettingAudioOn();
        }
    }

    public void HandleMusic()
    {
        // Works like HandleAudio but for the music flag, and reports through the same
        // AppFlowSettingAudioOff and AppFlowSettingAudioOn calls.
        bool mute = !AudioManager.musicMuted;

        // Mute music
        AudioManager.Instance.MuteMusic(mute);

        // Update appearance of buttons
        settingsScreen.UpdateSoundButtons();

        if (mute)
        {
            AnalyticsManager.instance.AppFlowSettingAudioOff();
        }
        else
        {
            AnalyticsManager.instance.AppFlowSettingAudioOn();
        }
    }

    private void HandleFollowback()
    {
        // Going to the followback screen moves congrats out downward and followback in from the
        // top.
        congratsScreen.TransitionOut(TransitionOutType.OUT_TO_BOTTOM, 0.15f);
        followbackScreen.TransitionIn(TransitionInType.IN_FROM_TOP, 0.25f);
    }

    private void HandleSubmitFollowback()
    {
        followbackScreen.TransitionOut(TransitionOutType.OUT_TO_RIGHT, 0.15f);
        // After the followback form is submitted, the flow returns to the results screen.
        resultsScreen.TransitionIn(TransitionInType.IN_FROM_BOTTOM, 0.25f);
    }

    private void HandleBackToCongrats()
    {
        followbackScreen.TransitionOut(TransitionOutType.OUT_TO_TOP, 0.15f);
        // Going back from followback to congrats moves followback up and congrats in from the
        // bottom.
        congratsScreen.TransitionIn(TransitionInType.IN_FROM_BOTTOM, 0.25f);
    }

    private void HandleCloseCongrats()
    {
        congratsScreen.TransitionOut(TransitionOutType.OUT_TO_BOTTOM, 0.15f);
        // Closing congrats returns to the results screen from the top.
        resultsScreen.TransitionIn(TransitionInType.IN_FROM_TOP, 0.25f);
    }

    private void HandleCloseFollowback()
    {
        followbackScreen.TransitionOut(TransitionOutType.OUT_TO_RIGHT, 0.15f);
        // Closing followback without submitting also returns to results, this time from the left.
        resultsScreen.TransitionIn(TransitionInType.IN_FROM_LEFT, 0.25f);
    }
}

/// <summary>
/// Plain field holder for slope geometry, transforms and level speed; it has no behavior of its
/// own.
/// </summary>
public class SlopeInfo
{
    public float angle;
    public float levelSpeed;
    public float slope;
    public float run;
    public float rise;
    public float yIntercept;
    public Transform objectStart;
    public Transform objectEnd;
}
