/*
 * A lazily created singleton that turns game-flow calls into colon-separated event names and
 * passes them, sometimes with a number, to GA.API.Design.NewEvent. It also keeps per-run state:
 * how many runs have started, whether a run is active or paused, the start and pause timestamps,
 * and counters for obstacles passed and girls picked up. AppFlowGameStart resets that state. Pause
 * and resume move the start time forward by the paused span, so reported durations leave out
 * paused time. AppFlowGameComplete ends the run and reports the counters once.
 */
using System;
using UnityEngine;
using System.Linq;

public class AnalyticsManager
{
    /// <summary>
    /// Goes up on each AppFlowGameStart, is set back to zero by AppFlowGameResume, and is sent as
    /// the value of the SequentialGames events.
    /// </summary>
    private int m_gameCount;
    private bool m_gameRunning;
    /// <summary>
    /// UTC time the current run started; each resume moves it forward by the length of the pause.
    /// </summary>
    private DateTime m_gameStart;
    private bool m_gamePaused;
    /// <summary>
    /// UTC time of the most recent pause; AppFlowGameResume uses it to work out how long the pause
    /// lasted.
    /// </summary>
    private DateTime m_gamePause;
    /// <summary>
    /// This counter and m_gameGirls only count during a run; they are zeroed at game start and
    /// reported only by AppFlowGameComplete.
    /// </summary>
    private int m_gameObstacles;
    private int m_gameGirls;

    private AnalyticsManager()
    {
        m_gameCount = 0;
        m_gameRunning = false;
        m_gamePaused = false;
    }

    private static AnalyticsManager s_instance = null;
    public static AnalyticsManager instance
    {
        get
        {
            // The constructor is private, so this is the only way an instance is made; it is built
            // on first access.
            if (s_instance == null)
            {
                s_instance = new AnalyticsManager();
            }
            return s_instance;
        }
    }

    // - AppFlow Events - //

    // Launch, then Start Screen
    public void AppFlowGameLaunch()
    {
        GA.API.Design.NewEvent("Funnel:Launch");
    }

    public void AppFlowMainMenu()
    {
        GA.API.Design.NewEvent("Funnel:MainMenu");
    }

    public void AppFlowCouchSelect()
    {
        GA.API.Design.NewEvent("Funnel:CouchSelect");
    }

    public void AppFlowGameStart(string couch)
    {
        m_gameCount++;

        m_gameRunning = true;
        m_gamePaused = false;
        m_gameStart = System.DateTime.UtcNow;
        m_gameObstacles = 0;
        m_gameGirls = 0;

        GA.API.Design.NewEvent("GameStart:Normal:" + couch);
        GA.API.Design.NewEvent("Funnel:GameStart:Normal:" + couch);
    }

    public void AppFlowRetriesDepleted()
    {
        GA.API.Design.NewEvent("RetriesDepleted");
    }

    public void AppFlowPlayerDeath(GameObject obstacle)
    {
        AppFlowObstacleCollision(obstacle, "Death");
    }

    public void AppFlowObstacleCollision(GameObject obstacle)
    {
        AppFlowObstacleCollision(obstacle, "Collision");
    }

    private void AppFlowObstacleCollision(GameObject obstacle, string type)
    {
        try {
            // SingleOrDefault returns null when no component implements IPlayerObstacle and throws
            // when more than one does. Either case ends in the catch below, which only logs, so no
            // event is sent.
            IPlayerObstacle iPlayerObstacle = obstacle.GetComponents<Component>().OfType<IPlayerObstacle>().SingleOrDefault();

            // Colons inside the fields become dashes because the colon separates fields in the
            // event name. For example, type Death, asset "A:B", order 3 and object "Rock(Clone)"
            // give "Death:A-B:3:Rock".
            string asset = iPlayerObstacle.ObstacleSequenceAssetName.Replace(":", "-");
            string order = iPlayerObstacle.Order.ToString();
            string obst = obstacle.name.Replace("(Clone)", string.Empty).Replace(":", "-");
            string ev = string.Format("{0}:{1}:{2}:{3}", type, asset, order, obst);

            // The difficulty enum is cast to int and then stored as a float, and that becomes the
            // event's value.
            float value = (int)CouchGameManager.Instance.CurrentDifficulty;

            GA.API.Design.NewEvent(ev, value);
            Debug.Log(ev + ", " + value);
        }
        catch (Exception e) {
            Debug.Log("Error in AppFlowObstacleCollision: " + e.Message);
        }
    }

    public void AppFlowObstaclePassed()
    {
        m_gameObstacles++;
    }

    public void AppFlowGirlPickedUp()
    {
        m_gameGirls++;
    }

    public void AppFlowSettingAudioOff()
    {
        GA.API.Design.NewEvent("Setting:Audio:Off");
    }

    public void AppFlowSettingAudioOn()
    {
        GA.API.Design.NewEvent("Setting:Audio:On");
    }

    public void AppFlowGamePause()
    {
        // The guard ignores a second pause before a resume, so the first pause timestamp is kept.
        if (m_gameRunning && !m_gamePaused)
        {
            m_gamePaused = true;
            m_gamePause = System.DateTime.UtcNow;
            double elapsed = (m_gamePause - m_gameStart).TotalSeconds;
            GA.API.Design.NewEvent("GameComplete:Pause", (float) elapsed);
            GA.API.Design.NewEvent("Funnel:GameComplete:Pause", (float) elapsed);
            GA.API.Design.NewEvent("SequentialGames:Pause", m_gameCount);
        }
    }

    public void AppFlowGameResume()
    {
        if (m_gameRunning && m_gamePaused)
        {
            // Resuming starts the sequential-game count again from zero.
            m_gameCount = 0;

            m_gamePaused = false;
            double elapsed = (System.DateTime.UtcNow - m_gamePause).TotalSeconds;
            // Moving the start time forward removes the pause from later durations. Started at 0
            // s, paused at 30 s, resumed at 50 s: start becomes 20 s, so completing at 60 s
            // reports 40 s.
            m_gameStart = m_gameStart.AddSeconds(elapsed);
            GA.API.Design.NewEvent("GameStart:Resume", (float) elapsed);
            GA.API.Design.NewEvent("Funnel:GameStart:Resume", (float) elapsed);
        }
    }

    public void AppFlowGameQuit()
    {
        // Quitting while paused sends no duration, because AppFlowGamePause already reported the
        // time up to the pause.
        if (m_gameRunning && !m_gamePaused)
        {
            double elapsed = (System.DateTime.UtcNow - m_gameStart).TotalSeconds;
            GA.API.Design.NewEvent("GameComplete:Quit", (float) elapsed);
            GA.API.Design.NewEvent("Funnel:GameStart:Quit", (float) elapsed);
        }

        // This is sent whenever the app is not paused, even when no run is active.
        if (!m_gamePaused)
        {
            GA.API.Design.NewEvent("SequentialGames:Quit", m_gameCount);
        }
    }
    
    public void AppFlowGameComplete(int score)
    {
        // Clearing m_gameRunning makes completion report only once per AppFlowGameStart, and later
        // pause, resume and quit calls skip their duration events.
        if (m_gameRunning)
        {
            m_gameRunning = false;
            double elapsed = (System.DateTime.UtcNow - m_gameStart).TotalSeconds;
            GA.API.Design.NewEvent("GameComplete:Normal", (float) elapsed);
            GA.API.Design.NewEvent("Funnel:GameComplete:Normal", (float) elapsed);
            
            GA.API.Design.NewEvent("Game:Obstacles", m_gameObstacles);
            GA.API.Design.NewEvent("Game:Girls", m_gameGirls);
            GA.API.Design.NewEvent("Game:Score", score);
            GA.API.Design.NewEvent("Game:Time", (float) elapsed);
        }
    }

    public void PurchaseFunnelSuccess(string id, int price)
    {
        // Colons in the product id become dashes so the id stays one field of the event name. The
        // price goes to the business event with the currency code "USD", and GA_Queue.ForceSubmit
        // is called right after.
        string modifiedId = id.Replace(":", "-");
        GA.API.Design.NewEvent("Purchase:Success:" + modifiedId);
        GA.API.Business.NewEvent("Purchase:Item:" + modifiedId, "USD", price);

        GA_Queue.ForceSubmit();
    }
}
