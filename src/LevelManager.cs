/*
 * Runs one battle from setup to result. Awake reads the selected profile's stage, applies the
 * level's preset time limit, logs a stage-start event and preloads the victory and defeat voice
 * clips; Start subscribes CheckWinLose to the UnitManager's win/lose handler. When a result
 * arrives, ProcessGameEnd keeps the first non-Normal outcome, broadcasts results to both sides,
 * stops the waves and restarts the end-game coroutine, which waits, plays a voice line, finishes
 * the units, stops the timer and, outside tutorials, sends the game-end event to the FSM. Pausing
 * saves the current Time.timeScale, sets it to zero and later restores it.
 */
using UnityEngine;
using System.Collections;

public class LevelManager : MonoBehaviour {
    private const string GAME_END_EVENT_NAME = "GameCore/GAME_END";
    private const string EVENT_NAME_FINISHED = "FINISHED";

    float presetTimeLimit;
    public PlayerWinLose playerWinLose;
    UserProfile userProfile;
    public UnitManager unitManager;

    MPGenerator mpGenerator;
    PlayMakerFSM gameCoreFsm;
    DropItemsManager dropItemsManager;
    GameTimer gameTimer;

    AudioClip winVO, loseVO;

    string statusMsg = string.Empty;
    bool gamePaused=false;

    private bool tutorialMode;
    private int retryPopupTicket=0;
    GamePlayMode currentGameMode;
    bool pendingStartGame = false;
    int PVP_TIME_LIMIT = 180;
    float pauseTimeScale = 1f;

    public float endGameWaitTime = 3f;

    int pvpAwardPoint = 0;
    bool pvpPointReceived = false;

    public PlayerWinLose PlayerWinLose
    {
        get { return playerWinLose; }
        set { playerWinLose = value; }
    }

    public int RetryPopupTicket
    {
        get { return retryPopupTicket; }
        set { retryPopupTicket = value; }
    }

    public bool PendingStartGame
    {
        get { return pendingStartGame; }
    }

    /// <summary>
    /// Static so other code can read the stage level without a reference; each Awake overwrites it.
    /// </summary>
    private static int currentLevel = 0;
    public static int CurrentLevel
    {
        get { return currentLevel; }
        private set { currentLevel = value; }
    }

    public int PvpAwardPoint
    {
        get { return pvpAwardPoint; }
        set { pvpAwardPoint = value; }
    }

    // Use this for initialization
    void Awake()
    {
        tutorialMode = Manager.UserProfileManager.ActiveTutorial;
        currentGameMode = Manager.UserProfileManager.GetSelectedProfile().GameMode;
        userProfile = Manager.UserProfileManager.GetSelectedProfile();

        gameTimer = GameObject.Find("Timer").GetComponent<GameTimer>();
        mpGenerator = GetComponent<MPGenerator>();
        gameCoreFsm = GetComponent<PlayMakerFSM>();
        dropItemsManager = GetComponent<DropItemsManager>();

        Debug.Log("LevelMange Awake " + userProfile.CurrentDungeon+":"+userProfile.CurrentStage);
        CurrentLevel = Manager.DungeonConfig.GetStageLevel(userProfile.CurrentDungeon, userProfile.CurrentStage);
        System.Collections.Hashtable eventArguments = new System.Collections.Hashtable();
        LevelDefinition levelDef = Manager.LevelConfig.GetLevel(userProfile.CurrentDungeon, userProfile.CurrentStage);

        // Without a "timeLimit" preset the timer keeps its existing limit and presetTimeLimit
        // stays 0; float.Parse follows the current culture's number format.
        if (levelDef.PresetSetting.ContainsKey("timeLimit"))
        {
            gameTimer.TimeLimit = float.Parse(levelDef.PresetSetting["timeLimit"]);
            presetTimeLimit = gameTimer.TimeLimit;
        }

        pendingStartGame = false;

        if (!tutorialMode)
        {
            Debug.Log("****** [PVE] " + userProfile.CurrentDungeon.ToString("00") + "-" + userProfile.CurrentStage.ToString("00") + " A Start of stage ");

            eventArguments.Clear();
            eventArguments.Add("Hero", Manager.UserProfileManager.GetSelectedHero());
            eventArguments.Add("currentDungeon", userProfile.CurrentDungeon);
            eventArguments.Add("currentStage", userProfile.CurrentStage);

            // Only dungeons 0 to 4 and stages 0 to 21 get a stage-specific event name, with "00"
            // padding turning 3 into "03"; anything else is logged under a generic name.
            if (userProfile.CurrentDungeon >= 0 && userProfile.CurrentDungeon <= 4 &&
                userProfile.CurrentStage >= 0 && userProfile.CurrentStage <= 21)
            {
                M3Wrapper.LogEventParams("[PVE] " + userProfile.CurrentDungeon.ToString("00") + "-" + userProfile.CurrentStage.ToString("00") + " A Start of stage ", eventArguments);
            }
            else
            {
                M3Wrapper.LogEventParams("[PVE]  A Start of stage unknown stage ", eventArguments);
            }
        }
        else
        {
            Debug.Log("[PVE] Start Tutorial");
            M3Wrapper.LogEvent("[PVE] Start Tutorial");
        }

        // Initial VO
        // Win
        string heroKey = Manager.UserProfileManager.GetSelectedProfile().IngameHeroKey;
        Definition heroDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(heroKey);
        string voPath = null;

        // With no hero definition or no "VictoryVOCount", winVO stays null and the end sequence
        // falls back to a one second wait.
        if (heroDef != null && heroDef.AttributeMap.ContainsKey("VictoryVOCount"))
        {
            int voWinCount = int.Parse((string)heroDef.AttributeMap["VictoryVOCount"]);
            // The integer Random.Range excludes its upper bound, so a count of 3 picks Win00,
            // Win01 or Win02.
            voPath = "Sound/VO/Victory/" + heroDef.Key + "/Win" + UnityEngine.Random.Range(0, voWinCount).ToString("00");
            winVO = (AudioClip)Resources.Load(voPath);
        }

        // Lose
        voPath = "Sound/VO/Victory/Lose";
        loseVO = (AudioClip)Resources.Load(voPath);
    }

    private IEnumerator WaitForSecondsStartGame()
    {
        yield return new WaitForSeconds(3);
    }

    // Use this for initialization
    void Start()
    {
        if (unitManager == null)
        {
            unitManager = GetComponent<UnitManager>();
        }
        // Start runs after every Awake, so a UnitManager on this object is already initialised
        // when it is fetched and subscribed.
        unitManager.winLoseHandler += new WinLoseHandler(CheckWinLose);
    }

    /// <summary>
    /// Callback to check whether user win the game or not. Post message to other object when game is finished
    /// </summary>
    /// <param name="sender">Sender.</param>
    public void CheckWinLose(System.Object sender)
    {
        PlayerWinLose currentWinLose = PlayerWinLose.Normal;

        // A sender that is not a UnitManager leaves the result Normal, so nothing ends.
        if (sender is UnitManager)
        {
            UnitManager unitManager = (UnitManager)sender;
            currentWinLose = unitManager.CheckWinLose();
        }

        // Ends the game only for a non-Normal result that differs from the one already stored.
        if (playerWinLose != currentWinLose && currentWinLose != PlayerWinLose.Normal)
        {
            ProcessGameEnd(currentWinLose);
        }
    }

    public void ProcessGameEnd(PlayerWinLose playerWinLose)
    {
        // Only the first result is stored; later calls still broadcast using the value passed in
        // and restart the end coroutine.
        if (this.playerWinLose == PlayerWinLose.Normal)
        {
            this.playerWinLose = playerWinLose;

            if (this.playerWinLose == PlayerWinLose.Draw)
            {
                // A draw sets elapsed time to the limit so the timer reads as expired, and the
                // default three second wait is kept.
                gameTimer.ElapsedTime = gameTimer.TimeLimit;
            }
            else if (this.playerWinLose == PlayerWinLose.Win)
            {
                endGameWaitTime = 1.5f;
            }
            else
            {
                endGameWaitTime = 1.5f;

            }

        }

        unitManager.BroadcastWinLoseEvent(UnitOwner.Player, playerWinLose);
        // Any player result other than Win, including Draw, is broadcast to the enemy side as Win.
        unitManager.BroadcastWinLoseEvent(UnitOwner.Enemy, (playerWinLose == PlayerWinLose.Win) ? PlayerWinLose.Lose : PlayerWinLose.Win);
        unitManager.StopWaveResolver();
        // Stopping by name before starting means a repeated end call restarts the wait instead of
        // running the sequence twice.
        StopCoroutine("WaitForSecondsGameEnd");

        StartCoroutine("WaitForSecondsGameEnd");
    }

    private IEnumerator WaitForSecondsGameEnd()
    {
        yield return new WaitForSeconds(endGameWaitTime);

        float waitTime = 1f;
        if (playerWinLose == PlayerWinLose.Win)
        {
            if (winVO != null)
            {
                waitTime = winVO.length;
                Manager.Audio.Play(winVO);
            }
        }
        else
        {
            if (loseVO != null)
            {
                waitTime = loseVO.length;
                Manager.Audio.Play(loseVO);
            }
        }

        unitManager.GameFinish();
        // WaitForSeconds uses scaled time, so while PauseInGame holds Time.timeScale at zero this
        // wait does not advance.
        yield return new WaitForSeconds(waitTime);
        mpGenerator.TriggerTimer = gamePaused;

        gameTimer.StopTimer();

        if (gameCoreFsm != null && !tutorialMode)
        {
            gameCoreFsm.SendEvent(GAME_END_EVENT_NAME);
        }
    }

    public void SendGameEndRequest()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The time-up check applies only in Dungeon mode, dungeon -10 and while no result is set;
        // if CheckWinLose still yields Normal it repeats every frame.
        if (currentGameMode == GamePlayMode.Dungeon && gameTimer.IsTimeUp()
            && userProfile.CurrentDungeon == -10 && playerWinLose == PlayerWinLose.Normal)
        {
            unitManager.ProcessTimeUp();
            CheckWinLose(unitManager);
        }
    }

    void OnDestroy()
    {
        Debug.Log("levelManager destroy");
    }

    /// <summary>
    /// OnGUI2 is not a Unity message name, so this Win button is drawn only when the method is
    /// called.
    /// </summary>
    public void OnGUI2()
    {
        if (GUI.Button(new Rect(Screen.width - 100, 80, 100, 40), "Win"))
        {
            ProcessGameEnd(PlayerWinLose.Win);
        }
    }

    public bool isGamePaused()
    {
        return gamePaused;
    }

    public void PauseInGame()
    {
        // Each call flips the state; the saved scale restores a non-default speed, e.g. 2, on
        // resume rather than forcing 1.
        gamePaused = !gamePaused;
        if (gamePaused)
        {
            pauseTimeScale = Time.timeScale;
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = pauseTimeScale;
        }
    }

    public void PressQuitMessage(PopupResponse response)
    {
        switch (response)
        {
            case PopupResponse.Confirm:
                // Only Confirm sends "FINISHED" to the FSM; Cancel and Close leave the game
                // running.
                gameCoreFsm.SendEvent(EVENT_NAME_FINISHED);
                break;

            case PopupResponse.Cancel:
                break;

            case PopupResponse.Close:
                break;
        }
    }
}
