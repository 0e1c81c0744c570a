// The Game scene (build index 2): GameController with its prefabs, the camera that follows the player's ship, the input
// handler, the zones, and the match's canvas: health, shield and energy bars, warning, countdown, top three, kill feed,
// radar and freighter radar, the victory and loss panels with their stats and spectating buttons, the pause menu and
// the settings.
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void BuildGame()
    {
        GameController controller = Node("GameController", null).AddComponent<GameController>();
        controller.OneShotSoundPrefab = oneShotSoundPrefab.GetComponent<OneShotSound>();
        controller.ShipDeathPrefab = shipDeathPrefab;
        controller.HealthCrystalPrefab = healthCrystalPrefab.GetComponent<HealthCrystal>();
        controller.BuffPrefab = buffPrefab.GetComponent<Buff>();
        controller.KillfeedItemPrefab = killfeedItemPrefab;
        controller.AsteroidPrefabs = asteroidPrefabs;
        controller.FreighterPrefab = freighterPrefab;

        GameObject cameraObject = Node("Main Camera", null, 0f, 0f);
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>().orthographicSize = 60f;
        cameraObject.AddComponent<UniversalAdditionalCameraData>();
        cameraObject.AddComponent<CameraFollow>();
        cameraObject.AddComponent<CameraZoomControl>();
        cameraObject.AddComponent<CameraKeepAspectRatio>();

        Node("EventSystem", null).AddComponent<UnityEngine.EventSystems.EventSystem>();
        UIHandler ui = Node("UIHandler", null).AddComponent<UIHandler>();
        Node("InputHandler", null).AddComponent(typeof(GameController).Assembly.GetType("InputHandler"));
        Node("StatsHandler", null).AddComponent<StatsHandler>();
        DisableDeveloperInfo developerInfo = Node("DeveloperInfo", null).AddComponent<DisableDeveloperInfo>();
        developerInfo.DebugConsole = Node("DebugConsole", null);

        // The red zone closing in and the safe zone (PlaceZones copies the play zone for it)
        GameObject zonesObject = Node("PlaceZones", null);
        zonesObject.AddComponent<SpriteRenderer>();
        PlaceZones zones = zonesObject.AddComponent<PlaceZones>();
        GameObject playZone = Node("PlayZone", null);
        SpriteOf(playZone, "PlayZone");
        GameObject redZone = Node("RedZone", null);
        SpriteOf(redZone, "RedZone");
        SetPrivate(zones, "playZone", playZone);
        zones.redZone = redZone;

        // The radar's camera renders the ships' radar markers into the radar image
        GameObject radarCameraObject = Node("RadarCamera", null, 0f, 0f);
        Camera radarCamera = radarCameraObject.AddComponent<Camera>();
        radarCamera.orthographicSize = 400f;
        radarCamera.targetTexture = new RenderTexture(256, 256, 0);
        radarCameraObject.AddComponent<TestRadarFunction>();

        GameObject canvas = Node("Canvas", null);
        canvas.AddComponent<Canvas>();
        Transform c = canvas.transform;

        GameObject matchInfo = Node("MatchInfo", c, -800f, 480f);
        matchInfo.AddComponent<CanvasGroup>();
        Label("VersionDisplay", matchInfo.transform, 0f, 0f, "");
        GameObject status = Label("txt_connected", c, -700f, 400f, "").gameObject;
        ui.loadingPanel = Panel("LoadingPanel", c);
        Label("LoadingText", ui.loadingPanel.transform, 0f, 0f, "Loading...");
        controller.countdownTextObj = Label("CountdownText", c, 0f, 300f, "").gameObject;
        Bar("HealthBar", c, -700f, -440f);
        Bar("ShieldBar", c, -700f, -480f);
        GameObject energyObject = Node("EnergyBarBackground", c, -700f, -520f);
        energyObject.AddComponent<Image>();
        EnergyBar energy = energyObject.AddComponent<EnergyBar>();
        energy.EnergySegmentPrefab = energySegmentPrefab;
        energy.Grid = Grid("EnergyGrid", energyObject.transform, 0f, 0f);
        Label("WarningText", c, 0f, 200f, "");
        Button("btn_restart", c, 0f, -300f, "Restart", () => UIHandler.instance.RestartGame());

        // Top three of the match
        GameObject leadersObject = Node("EliminationLeaders", c, 800f, 400f);
        leadersObject.AddComponent<CanvasGroup>();
        TopThreeUIManager leaders = leadersObject.AddComponent<TopThreeUIManager>();
        leaders.EliminationTextHeader = Label("EliminationHeader", leadersObject.transform, 0f, 40f, "ELIMINATIONS");
        TextMeshProUGUI[] names = new TextMeshProUGUI[3];
        TextMeshProUGUI[] kills = new TextMeshProUGUI[3];
        for (int i = 0; i < 3; i++)
        {
            Transform row = Node("Leader" + (i + 1), leadersObject.transform, 0f, -40f * i).transform;
            names[i] = Label("Leader" + (i + 1) + "Name", row, -60f, 0f, "");
            kills[i] = Label("Leader" + (i + 1) + "Kills", row, 60f, 0f, "");
        }
        SetPrivate(leaders, "namesTxt", names);
        SetPrivate(leaders, "killsTxt", kills);

        GameObject killfeedObject = Node("KillfeedSimple", c, 800f, 200f);
        killfeedObject.AddComponent<CanvasGroup>();
        killfeedObject.AddComponent<KillFeedSimpleHandler>().KillFeedTextField = Label("KillFeedText", killfeedObject.transform, 0f, 0f, "");

        // Radar with the pointer to the safe zone and the freighter radar's four quadrants
        GameObject radarObject = Node("radar", c, 800f, -400f);
        radarObject.AddComponent<CanvasGroup>();
        Radar radar = radarObject.AddComponent<Radar>();
        radar.RadarCamera = radarCamera;
        radar.MaskImage = Picture("RadarMask", radarObject.transform, 0f, 0f, Art("RadarMask")).gameObject;
        radar.RenderTexture = Picture("RadarImage", radar.MaskImage.transform, 0f, 0f).gameObject;
        radar.PointerObject = Picture("RadarPointer", radarObject.transform, 0f, 0f, Art("RadarPointer")).gameObject;
        radar.DistanceMeter = LegacyLabel("DistanceMeter", radarObject.transform, 0f, -120f, "");
        GameObject freighterRadarObject = Node("FreighterRadar", radarObject.transform);
        FreighterRadar freighterRadar = freighterRadarObject.AddComponent<FreighterRadar>();
        freighterRadar.NE = Picture("FreighterNE", freighterRadarObject.transform, 100f, 100f, Art("FreighterArrow"));
        freighterRadar.NW = Picture("FreighterNW", freighterRadarObject.transform, -100f, 100f, Art("FreighterArrow"));
        freighterRadar.SE = Picture("FreighterSE", freighterRadarObject.transform, 100f, -100f, Art("FreighterArrow"));
        freighterRadar.SW = Picture("FreighterSW", freighterRadarObject.transform, -100f, -100f, Art("FreighterArrow"));

        // Victory
        GameObject victory = Panel("VictoryPanel", c);
        ui.victoryPanel = victory;
        ui.VictoryMessageText = Label("VictoryMessage", victory.transform, 0f, 200f, "");
        ui.WinStatsButtonText = Button("WinStatsButton", victory.transform, 0f, 100f, "Stats", () => UIHandler.instance.ToggleStatsPanel(true)).GetComponentInChildren<TextMeshProUGUI>();
        ui.WinStatsPanel = Panel("WinStatsPanel", victory.transform, false);
        Label("WinTimeTitle", ui.WinStatsPanel.transform, -100f, 0f, "Match time");
        ui.WinStatsTimeText = Label("WinStatsTimeText", ui.WinStatsPanel.transform, 100f, 0f, "");
        Label("WinKillsTitle", ui.WinStatsPanel.transform, -100f, -40f, "Kills");
        ui.WinPlayerKills = Label("WinPlayerKills", ui.WinStatsPanel.transform, 100f, -40f, "");
        LeaveButtons("Victory", victory.transform);

        // Loss: who killed us, our rank, stats, and spectating the others
        GameObject loss = Panel("LossPanel", c);
        ui.LossPanel = loss;
        Label("LossTitle", loss.transform, 0f, 240f, "Eliminated");
        Label("KilledByTitle", loss.transform, -100f, 200f, "Killed by");
        ui.MyKiller = Label("MyKiller", loss.transform, 100f, 200f, "");
        Label("RankTitle", loss.transform, -100f, 160f, "Rank");
        ui.MyRankLoss = Label("MyRankLoss", loss.transform, 100f, 160f, "");
        ui.LossStatsButtonText = Button("LossStatsButton", loss.transform, 0f, 100f, "Stats", () => UIHandler.instance.ToggleStatsPanel(false)).GetComponentInChildren<TextMeshProUGUI>();
        ui.LossStatsPanel = Panel("LossStatsPanel", loss.transform, false);
        Label("LossTimeTitle", ui.LossStatsPanel.transform, -100f, 0f, "Match time");
        ui.LossStatsTimeText = Label("LossStatsTimeText", ui.LossStatsPanel.transform, 100f, 0f, "");
        Label("LossKillsTitle", ui.LossStatsPanel.transform, -100f, -40f, "Kills");
        ui.LossPlayerKills = Label("LossPlayerKills", ui.LossStatsPanel.transform, 100f, -40f, "");
        Button("SpectatePrevious", loss.transform, -200f, -100f, "<", () => CameraFollow.instance.SpectateNewPlayer(false));
        ui.SpectatingButtonText = Button("SpectatingButton", loss.transform, 0f, -100f, "Spectating", () => CameraFollow.instance.SpectateNewPlayer(true)).GetComponentInChildren<TextMeshProUGUI>();
        Button("SpectateNext", loss.transform, 200f, -100f, ">", () => CameraFollow.instance.SpectateNewPlayer(true));
        LeaveButtons("Loss", loss.transform);

        // The pause menu: back to the game, settings, leave the match for the menu, exit
        GameObject pause = Panel("PausePanel", c, false);
        Button("PauseButton", c, 880f, 500f, "Menu", () => pause.SetActive(!pause.activeSelf));
        SettingsMenu settings = Settings(c, pause);
        Button("ResumeButton", pause.transform, 0f, 120f, "Resume", () => pause.SetActive(false));
        Button("PauseSettingsButton", pause.transform, 0f, 40f, "Settings", settings.OpenSettings);
        Button("LeaveMatchButton", pause.transform, 0f, -40f, "Main Menu", () => UIHandler.instance.RestartGame());
        Button("PauseExitButton", pause.transform, 0f, -120f, "Exit", () => UIHandler.instance.ExitGame());

        ui.SceneRejoiner = sceneRejoinerPrefab;
        ui.UIToDisablePreGame = Array(matchInfo, leadersObject, killfeedObject, radarObject);
        ui.menuButtons = Array<GameObject>();
        ui.ShipSelectionBody = Array<string>();
        ui.ShipSelectionColors = Array<string>();
        ui.CustomizationElements = Array<GameObject>();
        SetPrivate(developerInfo, "StuffToDisable", Array(status, null));
    }

    // A bar of the player's ship: the frame holding the fill image, its value text and outline (Ship finds them by name)
    private static void Bar(string name, Transform parent, float x, float y)
    {
        GameObject frame = Node(name + "Frame", parent, x, y);
        Picture(name, frame.transform, 0f, 0f, Art(name)).fillAmount = 0f;
        LegacyLabel(name + "Text", frame.transform, 0f, 0f, "");
        Picture(name + "Outline", frame.transform, 0f, 0f, Art("BarOutline"));
    }

    // Play again (back to the menu and into the next match), main menu and exit
    private static void LeaveButtons(string prefix, Transform panel)
    {
        Button(prefix + "PlayAgainButton", panel, -200f, -200f, "Play Again", () => UIHandler.instance.JoinGameFromGame());
        Button(prefix + "MenuButton", panel, 0f, -200f, "Main Menu", () => UIHandler.instance.RestartGame());
        Button(prefix + "ExitButton", panel, 200f, -200f, "Exit", () => UIHandler.instance.ExitGame());
    }
}
