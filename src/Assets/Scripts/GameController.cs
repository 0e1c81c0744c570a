/*
 * Runs the client side of a networked space match inside Unity, holding every live ship,
 * freighter, asteroid, crystal and buff in one array indexed by space object id, with ships first
 * and the other kinds at start indices taken from GameParameters. Awake sizes the per-match arrays
 * from GameParameters and caches the HUD objects. FixedUpdate then advances matchmaking, creates
 * the NetworkClient once a server is picked, counts down the pregame, sends pings and keepalives,
 * and disconnects after the server has been silent too long. Every command the network delivers
 * goes through HandleOcc: a ship-creation command seeds the random generator and spawns the local
 * ship, a numbered snapshot rebuilds remote objects, and all other commands go to the single
 * object they name. Helpers that assemble snapshots, broadcast text messages or start the match
 * send through the server field instead of the client.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using Assets.Scripts;
using TMPro;

/// <summary>
/// A single live component whose Awake stores itself in the static instance; Status, the ship-reset
/// code and several other members reach the controller through that static rather than through
/// this.
/// </summary>
public class GameController : MonoBehaviour
{
    #region Members

    /// <summary>
    /// Set from the X and Y of the ship-creation command in HandleOcc; ResetMyShip moves the local
    /// ship back to this point.
    /// </summary>
    public Vector2 myStartingSpot = Vector2.zero;
    /// <summary>
    /// PlaceShipSpawns fills this with one point per ship, and SetupAllShipsLocations removes each
    /// point it hands out, so every ship gets a different point and the list ends up empty after a
    /// draw.
    /// </summary>
    public List<Vector2> ShipSpawnPositions = new List<Vector2>();
    /// <summary>
    /// Must already be true when Awake runs, together with ControlCenter.ControlCenterAwoke;
    /// otherwise Awake logs an error and quits before building any arrays.
    /// </summary>
    public static bool GameParametersSetup = false;
    public static bool ClientAutoMode = false; // for *client* the game controller moves the ship if true
    /// <summary>
    /// Repointed to the newest controller in Awake; Status.SetStatusText writes nothing while this
    /// is null.
    /// </summary>
    public static GameController instance = null;
    /// <summary>
    /// Used only by the methods that broadcast to clients (StartTheGame, SendEarlyGameStart,
    /// TransmitAllPositions, TransmitCmdToAllClients) and by the StopCurrentGame branch, which
    /// checks it for null first.
    /// </summary>
    public NetworkServer server;
    /// <summary>
    /// Stays null until the matchmaker has picked a server; FixedUpdate then creates it once and
    /// treats null as the signal that matchmaking is still pending.
    /// </summary>
    public NetworkClient client;


    // Network parameters
    public static string ServerIP = "";

    /// <summary>
    /// Copied from PersistentData in Awake together with ServerIP, so values set before the scene
    /// loads take effect here.
    /// </summary>
    public static int ServerPort = 0;
    public const string Developer = "RalvoRix";
    public const string DefaultIP = "203.0.113.10";
    public const string DefaultPort = "8888";
    public int LastPingDuration { get; set; } // last ping result for client console display
    private static float SecondsBetweenFPSreport = 30; // 30 for production, 1 for testing
    public static byte[] EndMessage = { 1, 2, 3, 4, 5 }; // magic to terminate message block
    /// <summary>
    /// High-water mark for DebugInfoAsteroids, so the log fires only when the active count beats
    /// every earlier count; being static it carries over to any later controller instance.
    /// </summary>
    private static int MaxActiveAsteroids = 0;
    [Header("Prefabs")]
    public OneShotSound OneShotSoundPrefab;
    public GameObject ShipDeathPrefab;
    public HealthCrystal HealthCrystalPrefab;
    public Buff BuffPrefab;
    public GameObject KillfeedItemPrefab;     // used for death and explosion notifications on the killfeed
    public GameObject[] AsteroidPrefabs;
    public GameObject FreighterPrefab;



    // fps settings
    public const double FPS30 = (1.0 / 30.0); //  "high" fidelity game refresh (font stuff flickers)
    /// <summary>
    /// Each FPSnn constant is a frame period in seconds rather than a rate; for example FPS25 is
    /// 1/25 = 0.04 s and FPS10 is 0.1 s.
    /// </summary>
    public const double FPS25 = (1.0 / 25.0); // "Possible on XBOX" games refresh
    public const double FPS20 = (1.0 / 20.0); // "cleaner" refresh
    public const double FPS15 = (1.0 / 15.0); // Smooth refresh, "some" aborations
    public const double FPS10 = (1.0 / 10.0); // (pleasant) but aborations
    public const double FPS7 = (1.0 / 7.0); // smoothish
    public const double FPS3 = (1.0 / 3.0); // slowish


    // The Status class lets the UI readout what the system is doing
    public class Status
    {
        /// <summary>
        /// The three backing fields below all feed SetStatusText, and each property setter redraws
        /// only when the new value differs, so assigning the same value again does nothing.
        /// </summary>
        private bool gameliftStatus;
        private int numConnected;
        private bool connected;
        /// <summary>
        /// The controller handed to the constructor and read for PlayerShipID; it is separate from
        /// the static GameController.instance that SetStatusText checks before drawing.
        /// </summary>
        private GameController instance;

        public string playerName_;

        /// <summary>
        /// Awake and Start build this with the controller itself, and the GameliftStatus wrapper
        /// builds one on demand if the flag is set before either has run.
        /// </summary>
        public Status(GameController _gl)
        {
            instance = _gl;
        }

        public void Start()
        {
            SetStatusText();
        }

        /// <summary>
        /// Chooses the mode prefix of the status line: true gives "GAMELIFT | ", false gives "LOCAL
        /// | ".
        /// </summary>
        public bool GameliftStatus
        {
            get => gameliftStatus;
            set
            {
                if (gameliftStatus != value)
                {
                    gameliftStatus = value;
                    SetStatusText();
                }
            }
        }

        public int NumConnected
        {
            get => numConnected;
            set
            {
                if (numConnected != value)
                {
                    numConnected = value;
                    SetStatusText();
                }
            }
        }

        public bool Connected
        {
            get => connected;
            set
            {
                if (connected != value)
                {
                    connected = value;
                    SetStatusText();
                }
            }
        }

        /// <summary>
        /// Builds the key-help lines and then appends "CLIENT | ", the mode prefix and the
        /// connection part; for example, connected on local mode with ship 3 yields "...CLIENT |
        /// LOCAL | ID 3 " followed by the stored player name. Update calls this every frame, so it
        /// must stay cheap.
        /// </summary>
        public void SetStatusText()
        {
            var gl = gameliftStatus ? "GAMELIFT | " : "LOCAL | ";

            // Both the static controller and UIHandler.uIHandler must exist before anything is
            // drawn; if either is missing the call simply does nothing.
            if (GameController.instance != null)
            {
                var si = "1 Redzone, 2 CenterShips, 3 AI on/off, 4 Pacifist AI\n";
                si += "5 CreateCrystal, 6 GoFreighter, H Debug Health Display\n";
                si += "7 StartGame, S Scrollwheel, O God, R Random, X=G+R\nALT key all\n";

                si += "CLIENT | ";
                // PlayerShipID stays -1 until a SetPlayerShipNumber command arrives, so a
                // connected client shows "ID -1" until then.
                var message = connected ? "ID " + instance.PlayerShipID : "DISCONNECTED";

                if (UIHandler.uIHandler != null)
                {
                    UIHandler.uIHandler.ChangeCustomText(si + gl + message + " " + PersistentData.MyPlayerName);
                }
            }
        }
    }

    /// <summary>
    /// Sized to MaxSpaceObjects in Awake, and a null slot means no object has that id; for ship
    /// slots, null is also how UpdatePlayersAlive counts a player as dead.
    /// </summary>
    public SpaceObject[] AllSpaceGameObjects;
    /// <summary>
    /// CreateShip sets a ship's flag, and outside pregame a set flag stops a later snapshot from
    /// creating that ship again, so a destroyed ship stays gone. Awake and EndGame clear all the
    /// flags.
    /// </summary>
    public bool[] ShipsCreatedOnce;
    /// <summary>
    /// Allocated by PlaceAsteroids with one entry per initial asteroid; ActivateAsteroids reads
    /// entry i for the asteroid at id AsteroidStartIndex + i.
    /// </summary>
    public ObjectControlCommand.SpaceObjedctStatusClass[] AllAsteroidsSpawnInfo;
    [Header("GameSessionVariables")]
    public float TimeToGameStart;
    public int playersAlive;
    public bool gameOver;
    /// <summary>
    /// Taken from the ship-creation command in HandleOcc and fed to UnityEngine.Random.InitState,
    /// so zone closure data and the stars placed right after it come out the same on every client
    /// that receives the same seed.
    /// </summary>
    public static int RandomGeneratorSeed;
    


    private CameraFollow CameraFollowObj;
    /// <summary>
    /// Indexed by ship id; the log lines in HandleOcc read it with the sender's id, and
    /// GenerateName compares new names against it after cutting off any "(" suffix.
    /// </summary>
    public string[] PlayerNames;
    public string[] PlayerPlayfabIDs;
    /// <summary>
    /// One slot per ship, all null after Awake.
    /// </summary>
    public ShipDisplayInfo[] ShipDisplayInfos;

    /// <summary>
    /// Compared in FixedUpdate with TimeBetweenClientRealizesItsdisconnected to detect a silent
    /// server; reset when the client is created so the timeout counts from then and not from Awake.
    /// </summary>
    public float LastMsgReceived;
    private float LastSyncSent;
    private float LastDeadAsteroidSyncSent;
    /// <summary>
    /// High-water mark of dead asteroids in one dead-asteroid message; TransmitAllPositions warns
    /// each time it grows.
    /// </summary>
    private int MaxDeadAsteroids;
    public GameLift gamelift;
    /// <summary>
    /// Next Time.fixedTime at which TransmitAllPositions attaches player stats; the crystal field
    /// below plays the same role for crystal positions.
    /// </summary>
    private float TimeNextStatsSend;
    private float TimeNextCrystalsSend;


    private float LastAsteroidRespawnCheck;

    public bool IsAIDeadly; // true AI kills pacifist ai does not
    /// <summary>
    /// Both ToggleAI and ToggleAIPacifist flip this; IsAIDeadly keeps track of which of the two was
    /// used last.
    /// </summary>
    public bool IsAIactive;
    private float TimeToStartZoneShrink;
    // Internal parameters
    private float NextUpdate;
    private float NextBubbleComputation;
    /// <summary>
    /// Each TextAsset adds one newline-separated entry to the names made by RandomName.
    /// </summary>
    private TextAsset[] NameLists;
    /// <summary>
    /// A single timer shared by all ships, so within each TimeBetweenAiDebugSends period only the
    /// first ship the snapshot loop reaches sends its DebugInfo.
    /// </summary>
    private float NextTimeSyncDebugInfo;
    /// <summary>
    /// Starts at -1 so the first GotoFreighter call tries freighter 0 first; being static, the
    /// position in the round carries over between controller instances.
    /// </summary>
    private static int LastfreighterWarpedTo = -1;
    /// <summary>
    /// Round-robin cursor over asteroid offsets 0..MaxAsteroids-1, so each snapshot continues from
    /// where the previous one stopped.
    /// </summary>
    private int LastAsteroidIdSent;
    /// <summary>
    /// One start point per ship, all Vector2.zero until SetupAllShipsLocations fills them;
    /// PlaceNewShip reads them.
    /// </summary>
    private Vector2[] AllShipsStartLocations;


    // Game sessions setup parameters
    public enum Layers
    {
        /// <summary>
        /// The members count up from 8: Bullets 9, Stars 10, IgnorePlayers 11, Players 12, Zone 13,
        /// Nametags 14, Asteroids 15, Crystals 16, Backgorund 17.
        /// </summary>
        IgnoreBullets = 8,
        Bullets,
        Stars,
        IgnorePlayers,
        Players,
        Zone,
        Nametags,
        Asteroids,
        Crystals,
        Backgorund,
    }

    public const bool GameIsClient = true; // Set to true if this is building the game client executables.
    public const bool GameIsServer = false; // Set to true if this is building the headless server build.

    public const bool GameUsingPlayFabServer = true; // Set to true if building a playfab server

    public int CameraFollowID;          // id of ship that camera is following
    public int PlayerShipID = -1;         // -1 if no ship has been assigned to this player
    public bool GameStarted = false;
    public float GameStartedTimeStamp;  // Time.fixedTime when game started
    public float GameStartedRealTimeStamp; // Time.time when game started
    public float GameEndedTimeStamp;    // Time.fixedTime when game ended
    /// <summary>
    /// Set by SendEarlyGameStart and cleared by Awake and EndGame.
    /// </summary>
    public bool EarlyGameStarting = false;
    public bool InPregame = false;      // if true then waiting on the countdown till the start of the game
    /// <summary>
    /// While false, FixedUpdate sends bare KeepAlive commands instead of the full state of the
    /// local ship.
    /// </summary>
    public bool myPlayerAlive = true;
    private Image HealthBarImage;
    private Image ShieldBarImage;
    private GameObject EnergyBar;
    private GameObject WarningTextObject;
    private TopThreeUIManager TopLeadersObj;
    /// <summary>
    /// Smallest kill count shown on the leaders panel; UpdateTopLeaders only rebuilds the panel
    /// when a player reaches it.
    /// </summary>
    public int LeaderboardLowestKills;
    /// <summary>
    /// Allocated only when the leaders panel is found, sized to its topAmount and filled with the
    /// literal text "NULL".
    /// </summary>
    public string[] LeadersInGame;
    private GameObject restartButton;

    public Status status;
    private float LastTimePlayersCounted = 0;
    private float TimeForNextClientKeepAlive = 0;
    private float TimeForNextServerKeepAlive = 0;
    private float TimeForNextClientPing = 0;
    private int FramesCountedSinceLastOutput = 0;
    private float TimeLastFpsOutput = 0;
    /// <summary>
    /// Replaced whole by each snapshot that carries stats; PlayerKillsById is indexed by ship id
    /// and must hold at least MaxShips entries.
    /// </summary>
    public ObjectControlCommand.PlayerStatsClass PlayerStats;
    public GameObject countdownTextObj; 
    private TextMeshProUGUI countdownText;
    /// <summary>
    /// Starts at -1 so the first snapshot, which carries sequence number 0, passes the staleness
    /// check in HandleOcc.
    /// </summary>
    public int LastSequenceNumber = -1;
    [HideInInspector]
    public bool CanDeclareVictory = false; // set to true after 2 players have been alive at once
    [HideInInspector]
    public bool HaveUpdatedLeaderboardThisMatch = false;

    /// <summary>
    /// Guards against status being missing: the getter reports false, and the setter builds a
    /// Status on demand so the flag can be set before Awake or Start has made one.
    /// </summary>
    public bool GameliftStatus {
        get
        {
            if (status == null) return false;
            return status.GameliftStatus;
        }
        set
        {
            if (status == null) status = new Status(instance);
            status.GameliftStatus = value;
        }
    }
    /// <summary>
    /// float.MaxValue here means that no disconnect is scheduled.
    /// </summary>
    private float TimeToDisconnectAllFromServer = float.MaxValue;
    private ObjectControlCommand LastCommandSentToServer = null;
    /// <summary>
    /// Post-incremented for every snapshot sent, so snapshots are numbered 0, 1, 2 and so on;
    /// receivers drop any number not above the last one they accepted.
    /// </summary>
    public int PositionSeqNumber = 0;
    #endregion Members


    // Awake is called once when the system is just initializing
    public void Awake()
    {
        // The branch below requires ControlCenter to have run and the game parameters to be set
        // up; otherwise Awake logs, asks the application to quit and returns, leaving every array
        // null. Application.Quit is ignored in the editor, so there the scene keeps running with
        // that half-built controller.
        Debug.Log(string.Format("{0} GameController Awake", Time.fixedTime));

        // ControlCenterAwoke and GameParametersSetup must both be true.
        if (ControlCenter.ControlCenterAwoke && GameParametersSetup)
        {
            // This object must wait until the Setup in Gamecontroller can have run
            GameParameters.UpdateConstants();
        }
        else
        {
            Debug.LogError(string.Format("{0} Control Center must run before GameController! Did you start in Menu scene?", Time.fixedTime));
            Application.Quit();
            return;
        }

        // UpdateConstants has run by this point, so the MaxShips and MaxAsteroids logged here are
        // the values that size every array below.
        Debug.Log($"{Time.fixedTime} GameController AWAKE for up to {Assets.Scripts.GameParameters.MaxShips} players and {Assets.Scripts.GameParameters.MaxAsteroids} asteroids");


        AllShipsStartLocations = new Vector2[GameParameters.MaxShips];
        TimeToDisconnectAllFromServer = float.MaxValue;
        // From here on GameController.instance points at this component; code that read it before
        // this Awake saw the previous controller or null.
        instance = this;
        GameStarted = false;
        InPregame = false;
        EarlyGameStarting = false;
        myPlayerAlive = true;
        gameOver = false;
        CanDeclareVictory = false;
        LastAsteroidRespawnCheck = 0;
        FramesCountedSinceLastOutput = 0;

        LastSequenceNumber = -1;
        // -1 keeps the countdown in FixedUpdate idle until a positive time is set.
        TimeToGameStart = -1;
        PlayerStats = new ObjectControlCommand.PlayerStatsClass();

        ShipsCreatedOnce = new bool[GameParameters.MaxShips]; // ships created OTA then deleted are created once
        ResetShipsCreatedOnce();
        PlayerNames = new string[GameParameters.MaxShips];
        PlayerPlayfabIDs = new string[GameParameters.MaxShips];
        
        ShipDisplayInfos = new ShipDisplayInfo[GameParameters.MaxShips];
        for(int i = 0; i < ShipDisplayInfos.Length; i++)
        {
            ShipDisplayInfos[i] = null;
        }
        


        gamelift = null;
        TimeForNextClientKeepAlive = 0;
        TimeForNextServerKeepAlive = 0;
        TimeForNextClientPing = 0;
        LastTimePlayersCounted = 0;
        TimeNextStatsSend = 0;
        TimeNextCrystalsSend = 0;

        // Cached once; FixedUpdate writes the countdown text into it and shows countdownTextObj
        // only during pregame.
        countdownText = countdownTextObj.GetComponent<TextMeshProUGUI>();

        // On the first run a volume of 1 is stored, so later reads of the VolumeLevel key always
        // find a value.
        if (PlayerPrefs.HasKey("VolumeLevel"))
        {
            PersistentData.VolumeLevel = PlayerPrefs.GetFloat("VolumeLevel");
        }
        else
        {
            PlayerPrefs.SetFloat("VolumeLevel", 1f);
            PersistentData.VolumeLevel = PlayerPrefs.GetFloat("VolumeLevel");
        }

        PlayerShipID = -1;
        LastMsgReceived = Time.fixedTime;
        client = null;
        // Starts matchmaking; FixedUpdate advances it with PickServerStateMachine every physics
        // step and waits for ServerPicked before creating the client.
        Matchmaker.StartPickingServer();
        // Keeps Update and FixedUpdate running while the window is unfocused, so pings and
        // keepalives continue in the background.
        Application.runInBackground = true;
        ServerIP = PersistentData.ServerIP;     // can be changed by startup
        ServerPort = PersistentData.ServerPort; // can be changed by startup
        Debug.Log(string.Format("{0} GameControlller current Ip:Port is {1}:{2}", Time.fixedTime, ServerIP, ServerPort));
        if (status == null) status = new Status(instance);
        AllSpaceGameObjects = new SpaceObject[GameParameters.MaxSpaceObjects];
        for (int i = 0; i < GameParameters.MaxSpaceObjects; i++) AllSpaceGameObjects[i] = null;
        GameObject MainCamera;
        // With a leading slash, GameObject.Find matches only a root object named "Main Camera";
        // the camera's CameraFollow component later handles ChangeCamera.
        MainCamera = GameObject.Find("/Main Camera");
        CameraFollowObj = MainCamera.GetComponent<CameraFollow>();
        if (CameraFollowObj == null) Debug.LogError("Couldn't find the main camera");

        // Each HUD lookup only logs if its object is missing. These references are handed to the
        // local Ship on SetPlayerShipNumber and hidden again by Victory.
        HealthBarImage = GameObject.Find("HealthBar").GetComponent<Image>();
        if (HealthBarImage == null)
            Debug.LogError("Couldn't find the HealthBarImage background");

        ShieldBarImage = GameObject.Find("ShieldBar").GetComponent<Image>();
        if (ShieldBarImage == null)
            Debug.LogError("Couldn't find the ShieldBarImage background");

        EnergyBar = GameObject.Find("EnergyBarBackground");
        if (EnergyBar == null)
        {
            Debug.LogError("Couldn't find the energy bar");
        }

        WarningTextObject = GameObject.Find("WarningText");
        if (WarningTextObject == null)
        {
            Debug.LogError("Couldn't find the warning text object.");
        }

        // The restart button starts hidden; FixedUpdate looks it up again whenever this reference
        // is null.
        restartButton = GameObject.Find("btn_restart");
        if (restartButton == null)
        {
            Debug.LogError("Couldn't find the Restart Button Object");
        }
        else
        {
            restartButton.SetActive(false);
        }

        // Sizes LeadersInGame to the panel's topAmount, so the two lengths always match.
        TopLeadersObj = GameObject.Find("EliminationLeaders").GetComponent<TopThreeUIManager>();
        if (TopLeadersObj == null)
            Debug.LogError(Time.fixedTime + " Couldn't find the Top Three Leaders Object");
        else
        {
            LeadersInGame = new string[TopLeadersObj.topAmount];
            for (int i = 0; i < LeadersInGame.Length; i++)
            {
                LeadersInGame[i] = "NULL";
            }

        }
    }

    // Start is called after awake() before the first frame update
    public void Start()
    {
        // Starts the first FPS window now, so the first report covers frames from Start onward.
        TimeLastFpsOutput = Time.unscaledTime;
        Debug.Log(Time.fixedTime + " GameController START");

        if (status == null) status = new Status(this);
        UIHandler.instance.LoadingUI(true);
        GameObject versionDisplay = GameObject.Find("VersionDisplay");
        if (versionDisplay != null)
        {
            TMPro.TMP_Text tmpText = versionDisplay.GetComponent<TMPro.TMP_Text>();
            if (tmpText != null)
            {
                tmpText.SetText("FinalPilot.51.8g(1.0g)");
            }
            else
            {
                Debug.LogError(string.Format("{0} Unable to set version info! VersionDisplayText null ", Time.fixedTime));
            }
        }
        else
        {
            Debug.LogError(string.Format("{0} Unable to set version info! VersionDisplay null ", Time.fixedTime));
        }

        PersistentData.ErrorMessageForMenu = string.Empty;

        // this will override mySetting.MaxFPS, but should be fine tuned.
        int IdealFramesPerSecond = (int)((1f / GameParameters.TimeBetweenFrames) + 0.5);
        // Rounds the frame rate to the nearest whole number: a TimeBetweenFrames of 0.05 gives
        // 1/0.05 + 0.5 = 20.5, truncated to 20, and a value such as 19.99 also becomes 20 instead
        // of dropping to 19.
        Application.targetFrameRate = IdealFramesPerSecond;
        // sets whether you sync with the monitor's refreshrate:
        Time.fixedDeltaTime = GameParameters.TimeBetweenPhysicsSteps;
        // Unity ignores targetFrameRate while vSync is on, so turning vSync off lets the rate set
        // above take effect.
        QualitySettings.vSyncCount = 0;
        Debug.LogWarning($"{Time.fixedTime} targetFrameRate {IdealFramesPerSecond} Fixed Physics Rate {Time.fixedDeltaTime}");
        // Builds the buff table; SetupNewPlayfield rebuilds it after reseeding.
        Buff.CreateAllBuffs();
        try
        {
        }
        catch (Exception e)
        {
            Debug.LogError(" Startup failed! " + e.ToString());
        }

        // Draws the status line once at startup; after that Update redraws it every frame.
        status.Start();

    }

    // Update is called once per frame
    public void Update()
    {
        // Nothing below runs until UIHandler reports that the player is in the game, including the
        // FPS frame count.
        if (!UIHandler.InGame)
        {
            return;
        }

        FramesCountedSinceLastOutput++;
        if (Time.unscaledTime >= TimeLastFpsOutput + SecondsBetweenFPSreport)  // report fps
        {
            // Average rate over the window, rounded to one decimal by adding 0.05 and truncating:
            // for example 29.96 becomes (int)(300.1)/10 = 30.0. Below 20 it is logged as a
            // warning.
            float fps = FramesCountedSinceLastOutput / (Time.unscaledTime - TimeLastFpsOutput);
            fps = (int)((fps + 0.05) * 10) / 10f;
            if (fps < 20)
            {
                // Less than 20 fps is underwhelming Captain :(
                Debug.LogWarning(Time.fixedTime + " +++++++++++++++++++++ FPS: " + fps);
            }
            else
            {
                Debug.Log(Time.fixedTime + " ++++ FPS: " + fps);
            }
            TimeLastFpsOutput = Time.unscaledTime;
            FramesCountedSinceLastOutput = 0;
        }

        // Redrawn every frame, unlike the Status setters, which redraw only on change, so the ship
        // id and player name stay current.
        if(status != null)
        {
            status.SetStatusText();
        }

        RespawnAsteroids();

    }

    // FixedUpdate is run by Unity at the Fixed physics timestep
    public void FixedUpdate()
    {
        if (UIHandler.InGame)
        {
            // Ticked on every in-game physics step, even after a server has been picked.
            Matchmaker.PickServerStateMachine();
            if (Matchmaker.ServerPicked==false)
            {
                return; // blocking state until matchmaker completes
            }
            // The client is created exactly once, and this step then returns so the first ping and
            // keepalive go out on the next step. LastMsgReceived is reset so the silence timeout
            // starts at client creation.
            if (client == null)
            {
                // Now that we have matchmade the Start the client
                client = new NetworkClient(this);
                LastMsgReceived = Time.fixedTime;
                return;
            }
            
            // The countdown text is shown only during pregame.
            countdownTextObj.SetActive(InPregame);

            // Counts down by one physics step at a time. The displayed value never goes below zero
            // and the "0" format rounds to whole seconds, so 4.6 seconds left shows as 5.
            if (InPregame && TimeToGameStart > 0)
            {
                TimeToGameStart -= Time.fixedDeltaTime;

                if (countdownText != null)
                {
                    countdownText.text = "Match Starts In <color=#7AFF9C>" + Mathf.Max(0, TimeToGameStart).ToString("0") + "</color>";
                }
            }

            // Players are recounted about once a second, when more than one second has passed
            // since the last count.
            if (Time.fixedTime > LastTimePlayersCounted + 1)
            {
                LastTimePlayersCounted = Time.fixedTime;
                UpdatePlayersAlive();
            }

            // A ping is sent every TimeBetweenPings seconds, whether or not a ship has been
            // assigned yet.
            if (Time.fixedTime >= TimeForNextClientPing)
            {
                TimeForNextClientPing = Time.fixedTime + GameParameters.TimeBetweenPings;
                client.TransmitPing(false);
            }

            // Keepalives start only once SetPlayerShipNumber has given this client a ship; that
            // handler zeroes TimeForNextClientKeepAlive so the first one goes out on the next
            // step.
            if (PlayerShipID >= 0)
            {
                if ((status?.Connected ?? false) && Time.fixedTime >= TimeForNextClientKeepAlive)
                {
                    // This client has connected to the server
                    // Its time to send a keepalive
                    ObjectControlCommand occ;
                    // A bare KeepAlive is sent while there is no running game, no local ship
                    // object, or the local player is dead. Otherwise the keepalive carries
                    // position, health, energy, shield, angle, velocity and thruster state of the
                    // local ship.
                    if (!GameStarted || (AllSpaceGameObjects[PlayerShipID] == null) || !myPlayerAlive)
                    {
                        occ = new ObjectControlCommand(PlayerShipID, ObjectControlCommand.eCommand.KeepAlive); // don't need full Synccing
                    }
                    else
                    {
                        // the server will ignore the SyncClient AllPositions[0] entry so set it to current position anyway
                        Vector2 pos = AllSpaceGameObjects[PlayerShipID].GetPosition();
                        float angle = AllSpaceGameObjects[PlayerShipID].GetRotation();
                        var info = new ObjectControlCommand.AllShipsPositionsClass(pos, AllSpaceGameObjects[PlayerShipID].GetHealth(), AllSpaceGameObjects[PlayerShipID].GetEnergy(), AllSpaceGameObjects[PlayerShipID].GetShield(), angle, AllSpaceGameObjects[PlayerShipID].GetVelocity(), AllSpaceGameObjects[PlayerShipID].GetThruster());
                        occ = new ObjectControlCommand(PlayerShipID, info, false, false, false, false, false);
                    }

                    client.TransmitInput(occ, false);

                    // The keepalive timer only advances after a send, so while disconnected no
                    // keepalives pile up.
                    TimeForNextClientKeepAlive = Time.fixedTime + GameParameters.TimeBetweenClientKeepAlive;
                }
            }

            // Covers a restart button that was missing or not yet present when Awake ran.
            if (restartButton == null)
            {
                restartButton = GameObject.Find("btn_restart");
            }

            if (client != null)
            {
                client.Update();
            }

            // A connected client that has heard nothing for longer than
            // TimeBetweenClientRealizesItsdisconnected seconds logs a warning and disconnects.
            // LastMsgReceived is not touched here.
            if ((status?.Connected ?? false) && Time.fixedTime > LastMsgReceived + GameParameters.TimeBetweenClientRealizesItsdisconnected)
            {
                Debug.LogWarning(Time.fixedTime + " Not heard from server in " + GameParameters.TimeBetweenClientRealizesItsdisconnected
                    + " seconds. We're discconected  last sync at " + LastMsgReceived);
                if (client != null)
                    client.Disconnect();


            }

            // Latches true the first time two or more players are alive outside pregame, and only
            // Awake clears it. UpdatePlayersAlive requires it, so a lone player in an empty match
            // is not declared the winner.
            if (CanDeclareVictory == false && playersAlive > 1 && !GameController.instance.InPregame)
            {
                CanDeclareVictory = true;
            }


        }


    }

    /// <summary>
    /// Lays out the spawn circle and then hands each ship a random point from it, removing each
    /// point as it is used. This draw uses UnityEngine.Random before SetupNewPlayfield reseeds it.
    /// </summary>
    private void SetupAllShipsLocations()
    {
        Debug.Log("starting spawn");
        PlaceShipSpawns();

        for (int i = 0; i < GameParameters.MaxShips; i++)
        {
            int roll = UnityEngine.Random.Range(0, ShipSpawnPositions.Count - 1);

            AllShipsStartLocations[i] = ShipSpawnPositions[roll];

            ShipSpawnPositions.RemoveAt(roll);
        }


    }

    /// <summary>
    /// The order matters: ship points are drawn first from the unseeded generator, and only then is
    /// the generator seeded for asteroids, zone closure data and buffs, so those three follow
    /// RandomGeneratorSeed while ship placement does not.
    /// </summary>
    private void SetupNewPlayfield()
    {
        Debug.Log(Time.fixedTime + " Setup new playfield with random seed"
            + RandomGeneratorSeed);
        Debug.Log($"setting up playfield");

        SetupAllShipsLocations();
        UnityEngine.Random.InitState(RandomGeneratorSeed);
        PlaceAsteroids();

        PlaceZones.instance.CreateZoneClosureInfo();
        Buff.CreateAllBuffs();
    }

    public void OnApplicationQuit()
    {
        Debug.Log(string.Format("{0} Application received quit signal", Time.fixedTime));

        // should Logout and disconnect here
        if (client != null)
        {
            client.Disconnect();
        }
    }

    /// <summary>
    /// Drops the command with a warning while the client does not exist yet, that is, before
    /// matchmaking has finished.
    /// </summary>
    public void TransmitOcc2Server(ObjectControlCommand occ)
    {
        if (client == null)
        {
            Debug.LogWarning(Time.fixedTime + " TransmitOcc client null");
            return;
        }

        client.TransmitInput(occ, false);
    }

    /// <summary>
    /// Sends a command to every connected client through the server with fixed delivery flags.
    /// </summary>
    private void TransmitCmdToAllClients(ObjectControlCommand occ)
    {
        server.TransmitCmdToAllClients(occ, false, true, false);
    }

    /// <summary>
    /// Removes every tab, line feed and carriage return anywhere in the string, then trims
    /// whitespace from both ends; for example "Ace\tPilot\r\n" becomes "AcePilot". A null string
    /// throws from Regex.Replace.
    /// </summary>
    public static string CleanString(string s)
    {
        // regex = remove tab, newlines, carriage returns, form feed
        // need \\ for WHOLE name test in visual studio
        return Regex.Replace(s, "\\t|\\n|\\r", "").Trim();
    }

    /// <summary>
    /// Each cosmetic is chosen uniformly: the ship type and color index the AssetLabeler arrays,
    /// and the thrust and ion trail pick an enum member by position among the declared names and
    /// convert it to its name. The color-key argument is empty and the final flag is false.
    /// </summary>
    public ShipDisplayInfo GenerateRandomCosmeticShip()
    {
        var shipTemplate = (Ship)instance.AllSpaceGameObjects[0];
        int thrustCount = Enum.GetNames(typeof(Ship.ThrustTypes)).Length;
        int ionTextureCount = Enum.GetNames(typeof(Ship.IonTextures)).Length;
        return new ShipDisplayInfo(AssetLabeler.instance.AllShipTypes[UnityEngine.Random.Range(0, AssetLabeler.instance.AllShipTypes.Length)],
            AssetLabeler.instance.AllShipColors[UnityEngine.Random.Range(0, AssetLabeler.instance.AllShipColors.Length)], "",
            ((Ship.ThrustTypes)UnityEngine.Random.Range(0, thrustCount)).ToString(),
            ((Ship.IonTextures)UnityEngine.Random.Range(0, ionTextureCount)).ToString(),
            false);
    }

    /// <summary>
    /// Gives a name from RandomName that does not match any current player name; for the
    /// comparison, each name is cut at its first "(", so "Ace(Assault,Red,1)" counts as "Ace".
    /// </summary>
    public string GenerateName()
    {
        //assumes that player names are going to have ( at their name end for Siphoner resets
        List<string> nameList = new List<string>(PlayerNames);
        for (int i = 0; i < nameList.Count; i++)
        {
            string element = nameList[i];

            if (!string.IsNullOrEmpty(element))
            {
                int index = element.IndexOf('(');

                if (index != -1)
                {
                    nameList[i] = element.Substring(0, index);
                }
            }
        }

        String username = "";
        bool done = false;

        // Keeps drawing until a name is found that is not in the list; each draw consumes values
        // from UnityEngine.Random.
        while (!done)
        {
            string name = RandomName();

            if (!nameList.Contains(name))
            {
                done = true;
                username = name;
            }
        }
        return username;

    }

    /// <summary>
    /// Joins one line from each name list with no separator, and CleanString then strips leftover
    /// carriage returns and tabs: lines "Red\r" and "Owl" give "RedOwl".
    /// </summary>
    private string RandomName()
    {
        String randomname = $"";

        foreach (var list in NameLists)
        {
            String[] content = list.text.Split('\n');

            int roll = UnityEngine.Random.Range(0, content.Length - 1);

            randomname = randomname + content[roll];                // add user name
        }
        return CleanString(randomname);
    }

    // StartTheGame begins the game TO ALL CONNECTED CLIENTS
    // unless we are processing an OCC locally in ClientAutoMode == true
    // on the client. So this function should have special case server code in it

    public void StartTheGame()
    {

        // The match starts when it has not started yet or is still in pregame, so this call can
        // also cut the countdown short; once the match is running, further calls only log a
        // warning.
        int NumberOfRealShips = GameParameters.MaxShips;

        Debug.Log(Time.fixedTime + " StartTheGame");
        if (GameStarted == false || InPregame)
        {
            Debug.Log(Time.fixedTime + " Starting the game with " + NumberOfRealShips + " ships");

            // Clients are told to begin before the local flags and timestamps switch to a running
            // game.
            server.SendBeginGame();
            // Server will not be playing
            InPregame = false;
            GameStarted = true;
            GameStartedTimeStamp = Time.fixedTime;
            GameStartedRealTimeStamp = Time.time;
            HaveUpdatedLeaderboardThisMatch = false;

            // The stats handler gets the total zone closure time, and the first zone shrink is
            // scheduled TimeBetweenZoneClosureStarts seconds from now.
            StatsHandler.instance.zoneTime = PlaceZones.instance.TotalZoneClosureTimes;
            TimeToStartZoneShrink = Time.fixedTime + GameParameters.TimeBetweenZoneClosureStarts;
            ActivateAsteroids();// this just places teh initial asteroids
            // Other players will have bee created inidually as they connect (so they may already be there)
        }
        else
        {
            Debug.LogWarning("Requesting game to start but it is already");
        }

    }

    public void SendEndGame(int SpaceObjectId, bool winner, bool useUDP = false)
    {
    }

    /// <summary>
    /// Clears kill counts, then shortens the countdown to TimeToGameFastStart and broadcasts it as
    /// text; a value of 10 is sent as "TIMESET 10".
    /// </summary>
    public void SendEarlyGameStart(bool useUDP = false)
    {
        ResetPlayerStats();
        EarlyGameStarting = true;
        TimeToGameStart = GameParameters.TimeToGameFastStart;
        string message = "TIMESET " + TimeToGameStart.ToString();
        server.TransmitMessageToAllClients(message, useUDP, false);
    }

    // Assemble username data
    // Data in the order provided, can skip arguments
    // Arguments are stored in order, separated by commas, wrapped in paranthesis at the end of the name: Visceral Urakov(Assault,SquadRed,1)
    public static string AssembleDataPlayerName(string actualName, params string[] allData)
    {
        // With no extra fields the name is returned unchanged. Otherwise each field follows a
        // comma inside one pair of parentheses placed after a space: ("Ace", "Hawk", "Red", "1")
        // gives "Ace (Hawk,Red,1)".
        if (allData.Length == 0)
        {
            return actualName;
        }
        string assembledValue = actualName + " (";
        for (int i = 0; i < allData.Length; i++)
        {
            if (i >= allData.Length - 1)
            {
                // Last in the array, close brackets
                assembledValue += allData[i] + ")";
                continue;
            }
            assembledValue += allData[i] + ",";
        }
        return assembledValue;
    }

    // Parses Username into its name and the ship cosmetic components
    public static Dictionary<string, string> ParsePlayerName(string name)
    {
        /*
        0: shipType
        1: shipColor
        2: shipDualColorKey
        3: shipThrust
        4: shipIonTrail
        5: usingDualColor
        */
        try
        {

            // Expects the form from AssembleDataPlayerName with exactly six fields in the order
            // listed above. A missing "(" or fewer than six fields makes Substring or an array
            // index throw, which is caught and logged, and the method returns null, so callers
            // must handle null.
            Dictionary<string, string> assembly = new Dictionary<string, string>();
            name = CleanString(name);
            // The name part keeps everything before "(", including the space
            // AssembleDataPlayerName adds, so "Ace (Hawk,Red,Blue,Jet,Ion,1)" gives the name "Ace
            // " with a trailing space.
            string parsedName = name.Substring(0, name.IndexOf("("));
            assembly["name"] = parsedName;
            string dataOriginal = name.Substring(name.IndexOf("(") + 1);
            string[] data;

            // Removing the last character drops the closing ")", since CleanString has already
            // trimmed any trailing whitespace; "Hawk,Red,Blue,Jet,Ion,1)" becomes
            // "Hawk,Red,Blue,Jet,Ion,1" before the split.
            string dataClean = dataOriginal.Remove(dataOriginal.Length - 1);
            data = dataClean.Split(',');

            assembly["shipType"] = data[0];
            assembly["shipColor"] = data[1];
            assembly["shipDualColorKey"] = data[2];
            assembly["shipThrust"] = data[3];
            assembly["shipIonTrail"] = data[4];
            assembly["usingDualColor"] = data[5];

            return assembly;
        }
        catch (Exception e) {
            Debug.LogError(string.Format("{0} Bad nameset: {1} Error: {2}", Time.fixedTime, name, e));
            return null;
        }
    }

    /// <summary>
    /// Builds a ship-creation command at the ship's assigned start point with the current seed,
    /// using the same four-argument form HandleOcc passes to CreateShip. Before
    /// SetupAllShipsLocations has run, every start point is Vector2.zero.
    /// </summary>
    public ObjectControlCommand PlaceNewShip(int playerIdx)
    {
        // After transmitting the ObjectInfo create the ship here (this makes the server's ships appear)
        var x = AllShipsStartLocations[playerIdx].x;
        var y = AllShipsStartLocations[playerIdx].y;
        return new ObjectControlCommand(playerIdx, x, y, RandomGeneratorSeed);
    }

    /// <summary>
    /// The ship with this ID must already exist, because its object is used straight away to clear
    /// movement and trail before it is moved to myStartingSpot.
    /// </summary>
    public void ResetMyShip(int ID)
    {
        GameObject NewShipGameObject;

        // this is the local PLAYER's ship. Put at starting point and 
        // clear out history trail to avoid screen smear.
        NewShipGameObject = GameController.instance.GetShipGameObjectByID(ID);
        NewShipGameObject.GetComponent<Ship>().ResetShipMovementAndTrail();
        NewShipGameObject.transform.position = myStartingSpot;

        Debug.Log(Time.fixedTime + " Moving ship to" + myStartingSpot);

        // This normally gets nuked on the server and client. Something is inheriting
        // from it in the unity code.
        NewShipGameObject.transform.rotation = new Quaternion(0, 0, 0, 0); // probably unnessary

    }

    #region Asteroids

    /// <summary>
    /// Counts asteroid slots that have ever been active and those whose object is active right now,
    /// and logs only when the active count reaches a new high. For counts 10, 12, 11, 15 it logs at
    /// 10, 12 and 15.
    /// </summary>
    private void DebugInfoAsteroids()
    {
        int ActiveCount = 0;
        int HasBeenActiveCount = 0;
        for (int i = 0; i < GameParameters.MaxAsteroids; i++)
        {
            var id = i + GameParameters.AsteroidStartIndex;
            var ast = ((SpaceObject)AllSpaceGameObjects[id]);

            if (ast != null)
            {
                if (ast.HasBeenActive)
                {
                    HasBeenActiveCount++;
                }

                if (ast != null && AllSpaceGameObjects[id].gameObject.activeSelf == true)
                {
                    ActiveCount++;
                }
            }
        }

        if (MaxActiveAsteroids < ActiveCount)
        {
            Debug.Log($"{Time.fixedTime} Currently {ActiveCount} active asteroids of {HasBeenActiveCount} ever activated");
            MaxActiveAsteroids = ActiveCount;
        }

    }

    /// <summary>
    /// Builds one snapshot command and sends it to every client. Ships close to a player ship and
    /// every freighter go in each time; asteroids go in a limited round-robin batch; dead asteroids
    /// go out as a separate text message; stats and crystals go in only when their timers are due.
    /// </summary>
    private void TransmitAllPositions()
    {
        bool messageBool = false;
        var allPositionsDict = new Dictionary<int, ObjectControlCommand.AllShipsPositionsClass>(GameParameters.MaxShips + GameParameters.MaxFreighters);

        // Build OCC command of all current ships
        for (int i = 0; i < GameParameters.MaxShips + GameParameters.MaxFreighters; i++)
        {
            // Empty slots in the ship and freighter range are skipped, so the dictionary holds
            // only existing objects, keyed by their id.
            if (AllSpaceGameObjects[i] == null) continue;

            var curShip = (SpaceObject)(AllSpaceGameObjects[i]);
                if (curShip.myType == SpaceObject.SpaceObjectType.Ship || curShip.myType == SpaceObject.SpaceObjectType.Freighter)
                {
                    // Ships far from every player ship are left out, and freighters are always
                    // sent. Freighters report zero energy and shields.
                    if (curShip.NearPlayerShip || curShip.myType == SpaceObject.SpaceObjectType.Freighter)
                    {
                        int id = curShip.SpaceObjectId;
                        allPositionsDict.Add(id, new ObjectControlCommand.AllShipsPositionsClass());
                        allPositionsDict[id].Position = curShip.GetPosition();
                        allPositionsDict[id].Angle = curShip.GetRotation();
                        allPositionsDict[id].Velocity = curShip.GetVelocity();
                        allPositionsDict[id].Health = curShip.GetHealth();
                        allPositionsDict[id].Energy = (curShip.myType == SpaceObject.SpaceObjectType.Freighter) ? 0 : (curShip.GetEnergy());
                        allPositionsDict[id].Shields = (curShip.myType == SpaceObject.SpaceObjectType.Freighter) ? 0 : (curShip.GetShield());
                        allPositionsDict[id].ValidEntry = true;
                        allPositionsDict[id].ThrusterActive = curShip.ThrusterActive;
                        allPositionsDict[id].DebugInfo = string.Empty;
                        // Only the first ship reached after the debug timer expires carries
                        // DebugInfo, and messageBool then tells the send call that this snapshot
                        // has debug text.
                        if (Time.fixedTime >= NextTimeSyncDebugInfo && curShip.myType == SpaceObject.SpaceObjectType.Ship)
                        {
                            NextTimeSyncDebugInfo = Time.fixedTime + GameParameters.TimeBetweenAiDebugSends;
                            allPositionsDict[id].DebugInfo = curShip.DebugInfo;
                            messageBool = true;

                        }
                    }

                }
            
        }

        Dictionary<int, ObjectControlCommand.SpaceObjedctStatusClass> allAsteroidsDict = null;
        // Asteroid data is sent only when the subsystem is on and a match is actually running,
        // which excludes pregame and game over.
        if (Assets.Scripts.GameParameters.SubsystemAsteroids && GameStarted && !InPregame && !gameOver)
        {
            allAsteroidsDict = new Dictionary<int, ObjectControlCommand.SpaceObjedctStatusClass>(GameParameters.MaxAsteroidsPerSync);

            int LastIdSent = LastAsteroidIdSent;
            
            // Moves the cursor forward one slot at a time, wrapping at MaxAsteroids, until
            // MaxAsteroidsPerSync asteroids are collected or the cursor comes back to where it
            // started. With 100 asteroids, a batch of 20 and the cursor at 95, it checks 96..99
            // and then 0 onward.
            while(allAsteroidsDict.Count < GameParameters.MaxAsteroidsPerSync)
            {
                LastAsteroidIdSent = (LastAsteroidIdSent + 1) % Assets.Scripts.GameParameters.MaxAsteroids;
                if (LastIdSent == LastAsteroidIdSent) break; // we have wrapped so stop

                int id = LastAsteroidIdSent + GameParameters.AsteroidStartIndex;
                var asteroid = (Asteroid)AllSpaceGameObjects[id];


                {
                    // Only active asteroids that have been used are sent, and the dictionary is
                    // keyed by full space object id, AsteroidStartIndex + offset.
                    if (asteroid.HasBeenActive && asteroid.gameObject.activeSelf)
                    {
                        ObjectControlCommand.SpaceObjedctStatusClass.AsteroidState state = (asteroid.gameObject.activeSelf) ?
                            ObjectControlCommand.SpaceObjedctStatusClass.AsteroidState.Active :
                            ObjectControlCommand.SpaceObjedctStatusClass.AsteroidState.Destroyed;

                        var ikey = asteroid.SpaceObjectId;

                        SpaceObject.AsteroidType typeAsteroid = asteroid.asteroidType;

                        var ancestorSpaceObjectId = asteroid.AncestorSpaceObjectId;
                        var c = new ObjectControlCommand.SpaceObjedctStatusClass(
                        ikey, asteroid.GetPosition(), asteroid.GetScale(), 
                        asteroid.GetSpin(), asteroid.GetVelocity(), 
                        asteroid.GetHealth(), state, typeAsteroid, ancestorSpaceObjectId);

                        allAsteroidsDict.Add(id, c);

                    }
                }
            }

            // Sent no more often than every TimeBetweenSyncDeadAsteroids seconds, and only when
            // there is at least one dead asteroid; if there is none, the timer is not reset and
            // the check repeats on the next call.
            if(LastDeadAsteroidSyncSent + GameParameters.TimeBetweenSyncDeadAsteroids <= Time.fixedTime)
            {
                StringBuilder b = new StringBuilder(GameParameters.MaxAsteroids * 5);
                b.Append("AsteroidsDead:");
                int cnt = 0;
                for (int i = 0; i < Assets.Scripts.GameParameters.MaxAsteroids; i++)
                {
                    var id = i + GameParameters.AsteroidStartIndex;
                    var asteroid = (Asteroid)AllSpaceGameObjects[id];

                    // An asteroid is listed for TimeToSyncDeadAsteroidsForAfterDestruction seconds
                    // after it is destroyed, which produces text such as "AsteroidsDead:312;318;"
                    // with full space object ids.
                    if(asteroid != null && asteroid.HasBeenActive && ! asteroid.gameObject.activeSelf && 
                        (Time.fixedTime <= asteroid.TimeAsteroidDestroyed + GameParameters.TimeToSyncDeadAsteroidsForAfterDestruction))
                    {
                        b.Append(id.ToString());
                        b.Append(";");
                        cnt++;
                    }
                }
                if(MaxDeadAsteroids < cnt)
                {
                    Debug.LogWarning($"{Time.fixedTime} MaxDeadAsteroids {cnt}");
                    MaxDeadAsteroids = cnt;
                }
                if(cnt > 0)
                {
                    LastDeadAsteroidSyncSent = Time.fixedTime;
                    server.TransmitMessageToAllClients(b.ToString(), true, false);
                }
            }
        }


        // Copies the world position of each of the nine buff objects, stored from BuffStartIndex
        // on, into the shared Buff.Buffs table sent with the snapshot.
        for (int p = 0; p < 9; p++)
        {
            Buff.Buffs[p].position = ((SpaceObject)AllSpaceGameObjects[(int)(p + GameParameters.BuffStartIndex)]).transform.position;
        }

        // Without a red zone, positions and scales are sent as zero vectors and ZoneTime keeps its
        // default value.
        var zoneInfo = new ObjectControlCommand.RedZoneInfoClass();
        if (PlaceZones.instance.redZone != null)
        {
            zoneInfo.RedZonePosition = PlaceZones.instance.redZone.transform.position;
            zoneInfo.RedZoneScale = PlaceZones.instance.redZone.transform.localScale;

            zoneInfo.SafeZonePosition = PlaceZones.instance.safeZone.transform.position;
            zoneInfo.SafeZoneScale = PlaceZones.instance.safeZone.transform.localScale;

            zoneInfo.ZoneTime = PlaceZones.instance.ZoneTime;
        }
        else
        {
            zoneInfo.RedZonePosition = Vector2.zero;
            zoneInfo.RedZoneScale = Vector2.zero;
            zoneInfo.SafeZonePosition = Vector2.zero;
            zoneInfo.SafeZoneScale = Vector2.zero;
        }

        // One flag per ship slot, 1 if the ship exists. HandleOcc on the client destroys any local
        // ship whose flag is 0.
        int[] ActiveShips = new int[GameParameters.MaxShips];
        for (int i = 0; i < GameParameters.MaxShips; i++)
        {
            ActiveShips[i] = (AllSpaceGameObjects[i] != null) ? 1 : 0;
        }

        // Null unless the stats timer is due; receivers keep their previous stats when a snapshot
        // has none.
        ObjectControlCommand.PlayerStatsClass Stats = null;
        if(Time.fixedTime >= TimeNextStatsSend)
        {
            Stats = PlayerStats;
            TimeNextStatsSend = Time.fixedTime + GameParameters.TimeBetweenStatsSends;
        }

        Dictionary<int, ObjectControlCommand.CrystalStatusClass> allCrystalsDict = null;
        // When due, the crystals are counted first to size the dictionary and then every active
        // crystal is added by id. HandleOcc destroys any local crystal whose id is missing, so
        // each crystal send must list every active crystal.
        if (Time.fixedTime >= TimeNextCrystalsSend)
        {
            int NCrystals = 0;
            for (int i = 0; i < GameParameters.MaxCrystals; i++)
            {
                int id = i + GameParameters.HealthCrystalStartIndex;
                if (AllSpaceGameObjects[id] != null && AllSpaceGameObjects[id].gameObject.activeSelf)
                {
                    NCrystals++;
                }
            }

            allCrystalsDict = new Dictionary<int, ObjectControlCommand.CrystalStatusClass>(NCrystals);

            for (int i = 0; i < GameParameters.MaxCrystals; i++)
            {
                int id = i + GameParameters.HealthCrystalStartIndex;
                if (AllSpaceGameObjects[id] != null && AllSpaceGameObjects[id].gameObject.activeSelf)
                {
                    ObjectControlCommand.CrystalStatusClass c = new ObjectControlCommand.CrystalStatusClass(AllSpaceGameObjects[id].GetPosition());
                    allCrystalsDict.Add(id, c);
                }
            }
            TimeNextCrystalsSend = Time.fixedTime + GameParameters.TimeBetweenCrystalsBuffsSends;
        }


        // PositionSeqNumber is read before it is incremented, so the first snapshot carries 0,
        // which passes the receiver's initial LastSequenceNumber of -1.
        var occ = new ObjectControlCommand(allPositionsDict, ActiveShips, allAsteroidsDict, 
            PositionSeqNumber++, Stats, allCrystalsDict, Buff.Buffs, zoneInfo);
        LastSyncSent = Time.fixedTime;

        server.TransmitCmdToAllClients(occ, true, false, messageBool);
    }

    /// <summary>
    /// Counts existing Ship-type objects in the ship slots. The game ends when at most one remains,
    /// the match is running outside pregame, it has not already ended, and two or more players have
    /// been alive at once. For example, two players alive and one dies gives a count of 1, which
    /// sets gameOver.
    /// </summary>
    public void UpdatePlayersAlive()
    {
        int counter = 0;
        int winnerPlayerId = -1;
        // Count how many members are still alive. If # changed, update the counter. Ships are
        // dead when they are null.
        // NOTE: playersAlive is a global int and is displayed by ShowKills in inputhander.cs
        for (int n = 0; n < GameParameters.MaxShips; n++)
        {
            SpaceObject ss = AllSpaceGameObjects[n];
            if (ss != null && ss.myType == SpaceObject.SpaceObjectType.Ship)
            {
                winnerPlayerId = ss.SpaceObjectId;
                counter++;
            }
        }

        playersAlive = counter;

        if (playersAlive <= 1 && GameStarted && !InPregame && gameOver==false && CanDeclareVictory==true)
        {
            Debug.Log($"{Time.fixedTime} Game Over!");
            gameOver = true;
        }

    }

    /// <summary>
    /// Requires a valid PlayerShipID, which indexes both the kill table and the object array. Shows
    /// the player's kill count and rank 1, hides the HUD, killfeed, match info and radar, removes
    /// all asteroids, switches to the victory UI, disables input and plays the victory sound if the
    /// local ship still exists.
    /// </summary>
    public void Victory()
    {
        UIHandler.instance.WinPlayerKills.text = PlayerStats.PlayerKillsById[PlayerShipID].ToString();
        UIHandler.instance.CreateRankString(1);

        // Hide everything except the victory UI
        if (HealthBarImage != null)
        {
            // The health and shield images sit inside a parent HUD object, so the whole parent is
            // hidden and not just the bar.
            HealthBarImage.gameObject.transform.parent.gameObject.SetActive(false);
        }
        if (ShieldBarImage != null)
        {
            ShieldBarImage.gameObject.transform.parent.gameObject.SetActive(false);
        }
        if (EnergyBar != null)
        {
            EnergyBar.SetActive(false);
        }
        if (WarningTextObject != null)
        {
            WarningTextObject.gameObject.SetActive(false);
        }
        // The killfeed object is not checked for null, so it must be present and active when
        // Victory runs, because GameObject.Find does not find inactive objects.
        GameObject kills = UnityEngine.GameObject.Find("KillfeedSimple");
        kills.SetActive(false);

        Asteroid.DestroyAllAsteroids();

        // Manually disabled to make sure that this object is disabled
        // The radar is child onbject of the ship, so it doesn't exist in the same sense.
        GameObject info = GameObject.Find("MatchInfo");
        if (info != null)
        {
            info.SetActive(false);
        }
        GameObject radar = GameObject.Find("radar");
        if (radar != null)
        {
            radar.SetActive(false);
        }

        UIHandler.uIHandler.VictoryUI();
        InputHandler.instance.EnableInput(false);

        Debug.LogWarning("Victory!");

        Ship ps = (Ship)AllSpaceGameObjects[PlayerShipID];
        if (ps != null)
        {
            ps.PlayVictorySound();
        }

    }

    #endregion Asteroids

    /// <summary>
    /// Clears every ship's created-once flag so the next round can create each ship again.
    /// </summary>
    public void ResetShipsCreatedOnce()
    {
        for (int i = 0; i < ShipsCreatedOnce.Length; i++) ShipsCreatedOnce[i] = false;
    }

    /// <summary>
    /// Loads the ship prefab from Resources, places it at the command's X and Y, and registers its
    /// SpaceObject in the slot for the command's id, stamping that id on it. Any exception,
    /// including an id outside the array, is caught and logged.
    /// </summary>
    private void CreateShip(ObjectControlCommand occ)
    {
        try
        {
            // Outside pregame a ship that was already created once is never built again, which is
            // why HandleOcc can pass every ship in a snapshot through here and only new ships
            // appear.
            if (InPregame == false && ShipsCreatedOnce[occ.SpaceObjectId] == true) return; // ships created once stay until round over


            GameObject obj = Instantiate(Resources.Load("StandardShip") as GameObject, new Vector2(occ.X, occ.Y), Quaternion.identity);
            if (obj == null)
            {
                Debug.LogError(Time.fixedTime + " Create ship failed " + occ.SpaceObjectId);
                return;
            }

            AllSpaceGameObjects[occ.SpaceObjectId] = obj.GetComponent<SpaceObject>();
            AllSpaceGameObjects[occ.SpaceObjectId].SpaceObjectId = occ.SpaceObjectId;
            ShipsCreatedOnce[occ.SpaceObjectId] = true; // order of ShipsCreated is player's preference
        }
        catch (Exception e)
        {
            Debug.LogError(Time.fixedTime + " createShip Exception " + e);

        }

        return;

    }

    public void RespawnAsteroids()
    {
    }

    /// <summary>
    /// Must run after PlaceAsteroids has filled the asteroid slots and the spawn info. Turns on the
    /// first AsteroidsInitialNumberOf asteroids and applies each one's health, position, spin and
    /// velocity from the matching entry.
    /// </summary>
    public void ActivateAsteroids()
    {
        Debug.Log($"{Time.fixedTime} ActivateAsteroids {Assets.Scripts.GameParameters.SubsystemAsteroids}");
        if (Assets.Scripts.GameParameters.SubsystemAsteroids == false) return;

        for (int i = 0; i < GameParameters.AsteroidsInitialNumberOf; i++)
        {
            int id = i + GameParameters.AsteroidStartIndex;
            if (AllSpaceGameObjects[id] == null)
            {
                Debug.LogError(" AllSpaceGameObjects[SpaceObjectId] != null id="+id);
            }

            var asteroid = ((SpaceObject)AllSpaceGameObjects[id]);
            var info = AllAsteroidsSpawnInfo[i];
            asteroid.gameObject.SetActive(true); // Asteroid game object, not server object
            asteroid.SetHealth(info.Health);
            asteroid.SetPosition(info.Position);
            asteroid.SetSpin(info.Spin);
            asteroid.SetVelocity(info.Velocity);
        }
    }

    /// <summary>
    /// Does nothing, apart from a warning, when the asteroid subsystem is off. Because
    /// SetupNewPlayfield seeds the generator just before this call, the same seed gives the same
    /// asteroid layout.
    /// </summary>
    private void PlaceAsteroids()
    {
        Debug.Log($"{Time.fixedTime} PlaceAsteroids {Assets.Scripts.GameParameters.SubsystemAsteroids.ToString()}");
        if(Assets.Scripts.GameParameters.SubsystemAsteroids == false)
        {
            Debug.LogWarning($"{Time.fixedTime} Asteroid subsystem shut off");
            return;
        }

        AllAsteroidsSpawnInfo = new ObjectControlCommand.SpaceObjedctStatusClass[GameParameters.AsteroidsInitialNumberOf];


        // Clear the asteroid array and the astroids-in-use array
        for (int i = 0; i < GameParameters.MaxAsteroids; i++)
        {
            // The whole asteroid range is emptied first, so the placement calls below fill every
            // slot anew.
            AllSpaceGameObjects[i + Assets.Scripts.GameParameters.AsteroidStartIndex] = null;
        }

        // The first AsteroidsInitialNumberOf slots get XL asteroids at random points within plus
        // or minus MapSizeX and MapSizeY of the origin.
        for (int i = 0; i < GameParameters.AsteroidsInitialNumberOf; i++)
        {
            var xAst = UnityEngine.Random.Range(Assets.Scripts.GameParameters.MapSizeX * -1, Assets.Scripts.GameParameters.MapSizeX);
            var yAst = UnityEngine.Random.Range(Assets.Scripts.GameParameters.MapSizeY * -1, Assets.Scripts.GameParameters.MapSizeY);

            var locAst = new Vector2(xAst, yAst);
            int id = i + GameParameters.AsteroidStartIndex;

            Asteroid.PlaceAnAsteroid(SpaceObject.AsteroidType.AsteroidXL, locAst, id, true, true, -1, 0);
        }
        // The remaining slots get blank asteroids that are switched off and marked as never used,
        // so the sync and debug counts skip them until they come into play.
        for (int i = GameParameters.AsteroidsInitialNumberOf; i < GameParameters.MaxAsteroids; i++)
        {
            var id = i + GameParameters.AsteroidStartIndex;
            Asteroid.PlaceAnAsteroid(new ObjectControlCommand.SpaceObjedctStatusClass(id), false, false, 0);
            AllSpaceGameObjects[id].gameObject.SetActive(false);
            AllSpaceGameObjects[id].HasBeenActive = false;
        }
    }

    /// <summary>
    /// Walks a grid from the lower-left map corner in steps of spacing, placing one star per step
    /// and moving up a row when x passes MapSizeX. It stops when y passes MapSizeY or after
    /// (MapSizeX + MapSizeY) * 2 steps, where a row change also counts as a step.
    /// </summary>
    private void PlaceStars(int spacing)
    {
        {
            GameObject prefab;
            prefab = Resources.Load("Star") as GameObject;

            // Starting one spacing outside the corner makes the first star land exactly on
            // (-MapSizeX, -MapSizeY). With both sizes 10 and spacing 10 this gives stars at x and
            // y values of -10, 0 and 10, nine in all, in 13 steps.
            float x = (Assets.Scripts.GameParameters.MapSizeX + spacing) * -1;
            float y = (Assets.Scripts.GameParameters.MapSizeY + spacing) * -1;

            for (int q = 0; q < (Assets.Scripts.GameParameters.MapSizeX + Assets.Scripts.GameParameters.MapSizeY) * 2; q++)
            {
                float xNew = x + spacing;
                float yNew = y + spacing;
                if (yNew > Assets.Scripts.GameParameters.MapSizeY) break;
                if (xNew > Assets.Scripts.GameParameters.MapSizeX)
                {
                    y += spacing;
                    x = (Assets.Scripts.GameParameters.MapSizeX + spacing) * -1;
                    continue;
                }

                GameObject a = Instantiate(prefab, new Vector2(xNew, yNew), Quaternion.identity);

                // The range has equal bounds, so every star gets scale 0.4.
                var scale = UnityEngine.Random.Range(0.4f, 0.4f);
                a.transform.localScale = new Vector3(scale, scale, 1);


                x = xNew;
            }

            MonoBehaviour.print(Time.fixedTime + " PlaceStars Created");
        }
    }

    /// <summary>
    /// Places MaxShips points evenly on a circle of radius ShipSpawnRadius around the origin. With
    /// 4 ships and radius 100 they lie near (100,0), (0,100), (-100,0) and (0,-100).
    /// </summary>
    private void PlaceShipSpawns()
    {
        ShipSpawnPositions.Clear();

        for(int i = 0; i < GameParameters.MaxShips; i++)
        {
            // Each ship gets the next equal share of a full turn: i * 2π / MaxShips radians.
            float angleOffset = ((float)i) * Mathf.PI * 2f / GameParameters.MaxShips;

            Vector2 spawnPosition = new Vector2(0, 0) + new Vector2(Mathf.Cos(angleOffset), Mathf.Sin(angleOffset)) * GameParameters.ShipSpawnRadius;

            ShipSpawnPositions.Add(new Vector2(spawnPosition.x, spawnPosition.y));
        }
    }

    /// <summary>
    /// Moves the first ship to the safe zone center, and each later ship to a point shifted from
    /// the previous one by a random -40..39 on each axis; the offsets add up, so later ships can
    /// end up farther away.
    /// </summary>
    public void CenterAllShips()
    {
        float xOffset = PlaceZones.instance.safeZone.transform.position.x;
        float yOffset = PlaceZones.instance.safeZone.transform.position.y;
        Debug.Log(Time.fixedTime + " Centering all ships");

        for (int i = 0; i < AllSpaceGameObjects.Length; i++)
        {
            SpaceObject g = AllSpaceGameObjects[i];


            if (g != null && g.myType == SpaceObject.SpaceObjectType.Ship)
            {
                g.transform.position = new Vector3(xOffset, yOffset, 0);
                xOffset += UnityEngine.Random.Range(-40, 40);
                yOffset += UnityEngine.Random.Range(-40, 40);

            }
        }
    }

    /// <summary>
    /// Takes every command from the network. A ship-creation command starts the local match; a
    /// snapshot rebuilds ships, freighters, asteroids, crystals, buffs, zones and stats; every
    /// other command goes through the switch to the one object whose id it carries.
    /// </summary>
    public void HandleOcc(ObjectControlCommand occ)
    {
        SpaceObject ss = null;
        if (occ == null)
        {
            Debug.LogError("Null occ");
            return;
        }

        if (occ.Command == ObjectControlCommand.eCommand.CreateShip)
        {
            // The server's seed is applied before zone closure data and stars are generated, so
            // both match on every client.
            RandomGeneratorSeed = occ.RandomSeed;

            Debug.LogWarning(Time.fixedTime + "  ObjectControlCommand.eCommand.CreateShip for Player " +
                "Setting random seed to " + occ.RandomSeed);
            UnityEngine.Random.InitState(occ.RandomSeed);
            PlaceZones.instance.CreateZoneClosureInfo();

            // stars appear consitently across clients
            if (Assets.Scripts.GameParameters.SubsystemStars == true && Assets.Scripts.GameParameters.ParallaxStarVersion == 0)
            {
                PlaceStars(Assets.Scripts.GameParameters.ParallaxStarSpacingForVersion0); // ParallaxStarVersion 0 is a wild hack
            }

            // The creation command's coordinates become the local spawn point used by ResetMyShip.
            myStartingSpot = new Vector2(occ.X, occ.Y);
            Debug.Log(Time.fixedTime + " Starting spot is: " + myStartingSpot);

            // GameStarted is set along with InPregame so that snapshots are accepted during the
            // countdown; the kill counts are reset and input is turned on before the local ship is
            // built.
            InPregame = true;
            GameStarted = true;
            instance.ResetPlayerStats();

            InputHandler.instance.EnableInput(true);

            CreateShip(occ);
        }
        else if (occ.Command == ObjectControlCommand.eCommand.StartPlayfieldClosure)
        {
            // Begins the zone closure when the server asks for it.
            Debug.Log(Time.fixedTime + "startPlayfieldClosure");
            PlaceZones.instance.StartPlayfieldClosure();

        }
        else if (GameStarted == false && occ.Command == ObjectControlCommand.eCommand.SyncClients)
        {
            // Snapshots that arrive before the local ship-creation command are dropped.
            Debug.LogWarning(Time.fixedTime + " Game not started ignoring sync messge");
        }
        else if (occ.Command == ObjectControlCommand.eCommand.SyncClients)
        {
            // A snapshot is accepted only if its number is above the last accepted one; with 41
            // accepted, a 41 or a 40 is logged and dropped, while a 42 is applied.
            if (occ.SequenceNumber <= LastSequenceNumber)
            {
                Debug.LogWarning(Time.fixedTime + " ** Same Seq number from server " + occ.SequenceNumber);
            }
            if (occ.SequenceNumber <= LastSequenceNumber) // we got a delayed packet so ignore it
            {
                Debug.LogWarning(Time.fixedTime + " * Ignoring stale Position Update " + occ.SequenceNumber + " last: " + LastSequenceNumber);
                return;
            }

            // Recorded before the snapshot is applied, so a duplicate of this snapshot is dropped
            // from here on.
            LastSequenceNumber = occ.SequenceNumber;

            if(occ.RedZoneInfo != null)
            {
                PlaceZones.instance.UpdateZones(occ.RedZoneInfo);
            }

            // A ship the server lists as absent but which still exists here is destroyed through a
            // made-up Destroy command attributed to collision, so the two sides stay in step.
            for (int j = 0; occ.ActiveShips != null && j < occ.ActiveShips.Length; j++)
            {
                if (occ.ActiveShips[j] == 0 && AllSpaceGameObjects[j] != null) {
                    Debug.LogWarning($"{Time.time} Destroying a ship we missed its destroy command {j}");
                    var cmd = new ObjectControlCommand(j, ObjectControlCommand.eCommand.Destroy, SpaceObject.KillerCollision);
                    AllSpaceGameObjects[j].ProcessControlCommand(cmd);
                }
            }
            // Only buffs whose carrier changed are handled. A buff that is lying in space is
            // removed from it; otherwise a new carrier of -2 puts the buff back in space at the
            // sent position with a drop sound. The table is then replaced with the server's.
            if (occ.AllBuffStatus != null)
            {
                for (int i = 0; i < GameParameters.MaxBuffs; i++)
                {
                    var buffType = (Buff.BuffType)i;
                    // The local entry may be null; the null-conditional then gives null, which
                    // never equals the sent carrier, so the buff is treated as changed.
                    if (occ.AllBuffStatus[i].carrierSpaceObjectId != Buff.Buffs[i]?.carrierSpaceObjectId)
                    {
                        if (Buff.IsBuffInSpace(buffType))
                        {
                            Buff.RemoveBuffFromSpace(buffType);
                        }

                        else if (occ.AllBuffStatus[i].carrierSpaceObjectId == -2)
                        {
                            Buff.SetBuffActiveInSpace(buffType, occ.AllBuffStatus[i].position);
                            if (AllSpaceGameObjects[PlayerShipID] != null)
                            {
                                ((Ship)AllSpaceGameObjects[PlayerShipID]).BuffDropSound();
                            }
                        }
                        // The pickup sound plays only when the local player's ship is the new
                        // carrier and still exists.
                        if (occ.AllBuffStatus[i].carrierSpaceObjectId == PlayerShipID && AllSpaceGameObjects[PlayerShipID] != null)
                        {
                            ((Ship)AllSpaceGameObjects[PlayerShipID]).BuffPickupSound();
                        }

                    }
                }
                Buff.Buffs = occ.AllBuffStatus;
            }

            // Counts the crystals listed in this snapshot; reaching MaxCrystals is logged as an
            // error.
            int IndexOfLastCrystalSeen = 0;
            if (occ.AllCrystalStatus != null)
            {
                for (int i = 0; i < GameParameters.MaxCrystals; i++)
                {
                    int id = i + GameParameters.HealthCrystalStartIndex;
                    // Crystal slots missing from the snapshot are destroyed locally, and
                    // CreateCrystal is called for every listed one, so the local set matches the
                    // server's list.
                    if (occ.AllCrystalStatus.ContainsKey(id) == false)
                    {
                        // no Crystal at this id
                        if (AllSpaceGameObjects[id] != null)
                        {
                            ((HealthCrystal)AllSpaceGameObjects[id]).DestroyCrystal();
                        }
                    }
                    else
                    {
                        IndexOfLastCrystalSeen++;

                        HealthCrystal.CreateCrystal(new Vector2(occ.AllCrystalStatus[id].x, occ.AllCrystalStatus[id].y), GameParameters.HealthCrystalValue, id);
                    }
                }
                if (IndexOfLastCrystalSeen == GameParameters.MaxCrystals)
                {
                    Debug.LogError($"{Time.fixedTime} We are at MAX crystals! {IndexOfLastCrystalSeen}");
                }
            }

            // Stats are replaced only when this snapshot carries them.
            if (occ.PlayerStats != null)
            {
                PlayerStats = occ.PlayerStats;
            }

            // For the asteroid positions we are recieving we sanity check those with what we have on hand. If we don't have the proper asteroid on hand
            // we fix our asteroids array with it THEN re-executre the new position (sanity)
            if (occ.AsteroidsChanges != null)
            {
                // For each asteroid in the snapshot, an existing local object that is active, or
                // that the snapshot reports destroyed, is handed the whole command, after being
                // rebuilt first if its asteroid type changed. A missing or inactive asteroid that
                // is not reported destroyed is rebuilt from the sent state instead.
                for (int i = 0; i < GameParameters.MaxAsteroids; i++)
                {
                    // sanity check if a ship exists we might need to create it from the sync data
                    int id = GameParameters.AsteroidStartIndex + i;
                    if (occ.AsteroidsChanges.ContainsKey(id))
                    {
                        var info = occ.AsteroidsChanges[id];
                        {

                            ss = AllSpaceGameObjects[id];
                            if (ss != null && (ss.gameObject.activeSelf ||
                                info.State == ObjectControlCommand.SpaceObjedctStatusClass.AsteroidState.Destroyed))
                            {
                                if(ss != null)
                                {
                                    if(ss.asteroidType != info.asteroidType)
                                    {
                                        Asteroid.PlaceAnAsteroid(info, false, false, 0);
                                    }
                                }

                                ss.ProcessControlCommand(occ);
                                continue;
                            }
                            Asteroid.PlaceAnAsteroid(info, false, false, 0);
                        }
                    }
                }
            }

            // Asteroid changes are cleared once asteroids are done, so the ships and freighters
            // given the same command below get it without asteroid data.
            occ.ClearAsteroidChanges();


            // Every existing ship and freighter is handed the full snapshot.
            for (int i = 0; i < GameParameters.MaxShips + GameParameters.MaxFreighters; i++)
            {
                ss = AllSpaceGameObjects[i];
                if (ss != null)
                {
                    ss.ProcessControlCommand(occ);
                }
            }

            // lets check out all ships
            foreach (var pos in occ.AllPositions)
            {
                // Valid entries below FreighterStartIndex are ships and go to CreateShip, which
                // skips ships already created once; the local ship is left out because its own
                // creation command builds it. Higher ids are passed to Freighter.CreateFreighter.
                int index = pos.Key;
                if (occ.IsAllPositionValidForShip(index))
                {
                    if (index < GameParameters.FreighterStartIndex)
                    {
                        if (index != PlayerShipID)
                        {
                            ObjectControlCommand new_occ = new ObjectControlCommand(index,
                                occ.AllPositions[index].Position.x, occ.AllPositions[index].Position.y,
                                Int32.MinValue); // can't use  RandomGeneratorSeed
                            CreateShip(new_occ);
                        }
                    }
                    else
                    {
                        // freighter
                        Freighter.CreateFreighter(index, occ.AllPositions[index]);
                    }
                }
            }

            // Recounted right away so a ship removal in this snapshot can end the game without
            // waiting for the once-a-second check.
            UpdatePlayersAlive();
        }
        else
        {
            // Every remaining command targets one object, so its id must fall inside the object
            // array.
            if (occ.SpaceObjectId < 0 || occ.SpaceObjectId >= AllSpaceGameObjects.Length)
            {
                Debug.LogError("Received OCC with bad ID " + occ.SpaceObjectId);
                return;
            }
            ss = AllSpaceGameObjects[occ.SpaceObjectId];
            GameObject go = null;
            if (ss != null)
            {
                go = ss.gameObject;
            }

            switch (occ.Command)
            {
                // A spectator notice is not expected on a client and is only logged.
                case ObjectControlCommand.eCommand.ShipHasSpectator:
                    Debug.LogError($"{Time.fixedTime} Client recieved ShipHasSpectator");
                    break;
                // Damage applies only if the target exists, with collision recorded as the cause.
                case ObjectControlCommand.eCommand.ReportDamage:
                    if (ss != null)
                    {
                        ss.TakeDamage(occ.Damage, SpaceObject.KillerCollision, false, false);
                    }
                    break;
                case ObjectControlCommand.eCommand.PerformMovement:
                case ObjectControlCommand.eCommand.Destroy:
                case ObjectControlCommand.eCommand.FireOnly:
                case ObjectControlCommand.eCommand.DestroyCollision:
                    // With no target object the command is dropped; a Destroy for an object that
                    // is already gone is dropped without a warning.
                    if (ss == null)
                    {
                        if(occ.Command != ObjectControlCommand.eCommand.Destroy)
                        {
                            Debug.LogWarning(Time.fixedTime + " Null Ship " + occ.SpaceObjectId + " cmd " + occ.Command);

                        }
                        break;
                    }
                    
                    ss.ProcessControlCommand(occ);

                    break;
                // The ship for the assigned id must already exist. It becomes the local ship: the
                // camera follows it, the next keepalive is due at once, and it receives the
                // health, shield, energy and warning HUD objects.
                case ObjectControlCommand.eCommand.SetPlayerShipNumber:
                    if (go == null)
                    {
                        Debug.LogError(Time.fixedTime + " No game object for " + occ.SpaceObjectId);
                        break;
                    }
                    PlayerShipID = occ.SpaceObjectId;
                    ChangeCamera(PlayerShipID);
                    Debug.Log(Time.fixedTime + " Player ship set to " + PlayerShipID);

                    TimeForNextClientKeepAlive = 0;

                    Ship me = go.GetComponent<Ship>();
                    if (me != null)
                    {
                        me.healthBar = HealthBarImage;
                        me.shieldBar = ShieldBarImage;
                        me.EnergyBar = this.EnergyBar;
                        me.warningTextObj = WarningTextObject;
                    }
                    else
                    {
                        Debug.LogError(Time.fixedTime + " Could not find the player ship!");
                    }
                    status.SetStatusText();
                    break;
                // Disconnects all clients only when a server object is present.
                case ObjectControlCommand.eCommand.StopCurrentGame:
                    Debug.LogWarning(Time.fixedTime + " StopCurrentGame received");
                    if (server != null)
                    {
                        server.DisconnectAllClients();
                    }
                    break;
                case ObjectControlCommand.eCommand.StopServer:
                    Debug.LogWarning(Time.fixedTime + " StopServer received");
                    ControlCenter.instance.OnShutdown();
                    break;
                // Flips GodMode and then restores full health and maximum shield whichever way it
                // flipped; the sender's slot must hold an object.
                case ObjectControlCommand.eCommand.RequestGodMode:
                    Debug.LogWarning($"{Time.fixedTime} Player {occ.SpaceObjectId} {PlayerNames[occ.SpaceObjectId]} requested God Mode toggle");
                    AllSpaceGameObjects[occ.SpaceObjectId].GodMode =(AllSpaceGameObjects[occ.SpaceObjectId].GodMode== false);
                    AllSpaceGameObjects[occ.SpaceObjectId].ResetHealth();
                    AllSpaceGameObjects[occ.SpaceObjectId].SetShield(GameParameters.MaxShield);
                    break;
                case ObjectControlCommand.eCommand.CenterAllShps:
                    Debug.Log($"{Time.fixedTime} Player {occ.SpaceObjectId} {PlayerNames[occ.SpaceObjectId]} requested Center all ships");
                    CenterAllShips();

                    break;
                // Both AI toggles flip the same on/off flag and differ only in the deadliness they
                // set; ToggleAI followed by ToggleAIPacifist turns AI on and then off, leaving it
                // not deadly.
                case ObjectControlCommand.eCommand.ToggleAI:
                    Debug.Log($"{Time.fixedTime} client {occ.SpaceObjectId} {PlayerNames[occ.SpaceObjectId]} requested toggle AI");
                    IsAIactive = !IsAIactive;
                    IsAIDeadly = true;
                    break;
                case ObjectControlCommand.eCommand.ToggleAIPacifist:
                    Debug.Log($"{Time.fixedTime} client {occ.SpaceObjectId} {PlayerNames[occ.SpaceObjectId]} requested toggle Pacifist AI");
                    IsAIactive = !IsAIactive;
                    IsAIDeadly = false;
                    break;
                // Goes through StartTheGame, which sends the begin message through the server.
                case ObjectControlCommand.eCommand.ForceGameStart:
                    Debug.Log($"{Time.fixedTime} client {occ.SpaceObjectId} {PlayerNames[occ.SpaceObjectId]} requested Force Game Start0");
                    StartTheGame();
                    break;
                // Each such command adds one zone-check interval to the target's time out of
                // bounds.
                case ObjectControlCommand.eCommand.IncrementTimeOutOfBounds:
                    if(ss  != null)
                    {
                        ss.IncreaseTimeOutOfBounds(GameParameters.TimeBetweenZoneChecks);
                    }
                    break;
                case ObjectControlCommand.eCommand.KeepAlive: // ignore keepalives from client to server
                    break;
                // Any command not handled above is logged as unknown and ignored.
                default:
                    Debug.LogError($"{Time.fixedTime}** Unknown eCommand " + occ.Command);
                    break;

            };
        }
    }

    /// <summary>
    /// Warps the local ship to 10 units below and to the left of the next existing freighter after
    /// the last one used. With three freighters and the last one at 2, it tries 0, 1, then 2.
    /// </summary>
    public void GotoFreighter()
    {
        if (PlayerShipID > -1)
        {
            for (int count = 0; count < GameParameters.MaxFreighters; count++)
            {
                // If no freighter exists, the cursor steps MaxFreighters times and returns to
                // where it started, and the ship does not move.
                LastfreighterWarpedTo = (LastfreighterWarpedTo + 1) % GameParameters.MaxFreighters;
                var sp = AllSpaceGameObjects[GameParameters.FreighterStartIndex + LastfreighterWarpedTo];
                if (sp != null)
                {
                    Debug.Log($"{Time.fixedTime} Warping to freighter {sp.SpaceObjectId} freighter number {LastfreighterWarpedTo}");
                    AllSpaceGameObjects[PlayerShipID].SetPosition(sp.GetPosition() - new Vector2(10, 10));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Marks the match ended, shows "GAME OVER", and removes every object by running a Destroy
    /// command for it through HandleOcc, so each object goes through its own destroy handling. The
    /// created-once flags are cleared afterwards so the next round can build ships again.
    /// </summary>
    public void EndGame()
    {
        Debug.Log(string.Format("{0} Processing EndGame", Time.fixedTime));
        GameStarted = false;
        InPregame = false;
        EarlyGameStarting = false;
        gameOver = true;
        if (UIHandler.uIHandler != null)
        {
            UIHandler.uIHandler.ChangeCustomText("GAME OVER");
        }

        Debug.Log(string.Format("{0}  Removing all ships {1}", Time.fixedTime, AllSpaceGameObjects.Length));
        // Covers the whole array (ships, freighters, asteroids, crystals and buffs), not only the
        // ship range.
        for (int i = 0; i < AllSpaceGameObjects.Length; i++)
        {
            
            if (AllSpaceGameObjects[i] != null)
            {
                ObjectControlCommand occ = new ObjectControlCommand(i, ObjectControlCommand.eCommand.Destroy);
                HandleOcc(occ);
            }
            
        }
        ResetShipsCreatedOnce();

        if(PlaceZones.instance.redZone != null)
        {
            PlaceZones.instance.ResetRedZone(false);
        }
    }

    /// <summary>
    /// Zeroes the kill count of every ship id.
    /// </summary>
    public void ResetPlayerStats()
    {
        for (int i = 0; i < GameParameters.MaxShips; i++)
        {
            PlayerStats.PlayerKillsById[i] = 0;
        }
    }

    /// <summary>
    /// The leaders panel is rebuilt only when this player's kills reach at least the lowest count
    /// shown; with a lowest of 3, reaching 3 triggers a rebuild and 2 does not. The panel returns
    /// the new lowest count.
    /// </summary>
    public void UpdateTopLeaders(int pID)
    {
        Debug.Log($"{Time.time} Updating Kill Counter");
        if (PlayerStats.PlayerKillsById[pID] >= LeaderboardLowestKills)//if the new number of kills is greater than the smallest number of kills
        {
            LeaderboardLowestKills = TopLeadersObj.UpdateLeadersText(PlayerStats.PlayerKillsById);//set the new lowest # of kills to track for back to the recently updated value
        }
   
    }


    /// <summary>
    /// Returns null for an empty slot; the id must still be inside the array.
    /// </summary>
    public GameObject GetShipGameObjectByID(int id)
    {
        if (AllSpaceGameObjects[id] != null)
        {
            return AllSpaceGameObjects[id].gameObject;
        }
        return null;
    }

    /// <summary>
    /// Passes the id on to the main camera's follow component, which was found in Awake.
    /// </summary>
    public void ChangeCamera(int id)
    {
        CameraFollowObj.ChangeCamera(id);
    }

    /// <summary>
    /// Makes every UI element listed for hiding during pregame fully opaque again; null entries are
    /// logged and skipped.
    /// </summary>
    public void EnableUI()
    {
        foreach (GameObject GO in UIHandler.instance.UIToDisablePreGame)
        {
            if (GO == null)
            {
                Debug.LogError($"{Time.fixedTime} null UIHandler.instance.UIToDisablePreGame entry");
                continue;
            }
            // Each listed element must have a CanvasGroup, since only its alpha is changed here.
            var canvas = GO.GetComponent<CanvasGroup>();
            canvas.alpha = 1.0f;
        }
    }
}
