/*
 * Drives the menu and in-game user interface from one MonoBehaviour whose most recently awakened
 * instance is stored in two static fields, and it picks its behaviour by whether the active scene
 * has build index 2 (InGame). In the menu scene, Awake caches controls found by name. Start then
 * restores the player name, server address, port, recent-address dropdown and ship preview from
 * PersistentData and PlayerPrefs, and the customization handlers write each new choice back to
 * PersistentData. In the game scene it makes pre-game elements transparent and fills the victory
 * and loss panels. Update polls for stop key combinations, shows the canvas once game parameters
 * are set up, moves focus on Tab, and keeps loss-panel and kill texts current. Recent server
 * addresses are kept in PlayerPrefs as one comma-separated string under "PastIPs", and "RecentIP"
 * names the last one submitted.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using Assets.Scripts;
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

public class UIHandler : MonoBehaviour
{
    /// <summary>
    /// Found lazily by ChangeCustomText from the object named txt_connected; it stays null until
    /// that lookup succeeds.
    /// </summary>
    private TMP_Text customText;
    public GameObject[] menuButtons;

    // UI References
    private GameObject NameInputGameObject;
    private GameObject CanvasGameObject;
    /// <summary>
    /// True only while Start has hidden the canvas to wait for GameController.GameParametersSetup;
    /// Update clears it when it shows the canvas again, so that step runs once.
    /// </summary>
    private bool CanvasInactive = false;

    private GameObject ServerIPGameObject;
    private GameObject TextServerIPGameObject;
    private GameObject ServerIPDropdownGameObject;
    private GameObject ServerPortGameObject;
    private GameObject TextServerPortGameObject;

    private GameObject ErrorMessageTextBox;
    private TMP_Text ErrorMessageText;

    private GameObject ServerIPClear;
    private GameObject JoinButtonGameObject;
    private GameObject LogInButtonGameObject;

    //Awake Static//
    public static UIHandler uIHandler;


    // Customization // 
    public string[] ShipSelectionBody;
    public string[] ShipSelectionColors;
    private GameObject SelectedShipDisplay;

    /// <summary>
    /// The four selection markers are found and hidden by Start in the menu scene, reparented under
    /// a clicked button by the Move*SelectionSquare methods, and detached again by
    /// RescueSelectionSquares.
    /// </summary>
    [HideInInspector] public GameObject SpriteSelectionSquare;
    [HideInInspector] public GameObject ColorSelectionSquare;
    [HideInInspector] public GameObject ThrustSelectionSquare;
    [HideInInspector] public GameObject IonSelectionSquare;
    [HideInInspector] public Animator ThrustAnim;

    // Name Input Validator
    private GameObject InputValidator;
    public TMP_InputField playerNameInputField;
    public GameObject loadingPanel;
    public GameObject victoryPanel;
    private Button JoinGameButton;
    private float startJoinTime = 1f;

    // Used by GameParameters to know when to Disable UI
    public GameObject[] UIToDisablePreGame;

    /// <summary>
    /// Awake assigns this and uIHandler to the same object, so both point at the handler that woke
    /// most recently.
    /// </summary>
    public static UIHandler instance;

    /// <summary>
    /// Prefab that JoinGameFromGame instantiates at this object's position; any further behaviour
    /// belongs to the prefab's own components.
    /// </summary>
    public GameObject SceneRejoiner;

    // Victory panel

    // UI Game Elements
    public TextMeshProUGUI WinStatsTimeText;
    public TextMeshProUGUI LossStatsTimeText;
    public TextMeshProUGUI WinPlayerKills;
    public TextMeshProUGUI LossPlayerKills;
    public TextMeshProUGUI MyKiller;
    public TextMeshProUGUI MyRankLoss;

    public GameObject WinStatsPanel;
    public GameObject LossPanel;
    public GameObject LossStatsPanel;

    // UI Texts
    public TextMeshProUGUI LossStatsButtonText;
    [HideInInspector] public string SpectatingName;
    public TextMeshProUGUI SpectatingButtonText;
    public TextMeshProUGUI WinStatsButtonText;
    public TextMeshProUGUI VictoryMessageText;
    /// <summary>
    /// Set by VictoryUI and not cleared in this class; once true, Update hides the loss panel in
    /// every frame where it is active.
    /// </summary>
    bool IWon = false;

    bool TimeSet = false;

    // Customization UI Element Externals
    public GameObject[] CustomizationElements;
    private GameObject CustomizationButton;
    /// <summary>
    /// Local position and scale that ActivateCustomization applies to the ship preview's parent
    /// when it opens the customization elements.
    /// </summary>
    public Vector3 CustomizationShipPos;
    public Vector3 CustomizationShipScale;
    private GameObject ShipDisplayParent;
    private GameObject ThrustDisplay;

    /// <summary>
    /// Static guard so that ReturnToMenu disconnects and loads the menu only once; static fields
    /// survive scene loads, so Awake and Start reset it in each new scene.
    /// </summary>
    private static bool ReturningToMenu;

    /// <summary>
    /// Tests the build index, not the scene name; any scene other than index 2 takes the menu
    /// branches in Awake, Start and Update.
    /// </summary>
    public static bool InGame
    {
        get
        {
            Scene scene = SceneManager.GetActiveScene();
            return scene.buildIndex == 2;
        }
    }

    /// <summary>
    /// Shorthand for the active EventSystem, read on every access instead of cached.
    /// </summary>
    private EventSystem system
    {
        get
        {
            return EventSystem.current;
        }
    }

    /// <summary>
    /// Registers the static instances and hides the victory and loss panels before any
    /// scene-specific work. GameObject.Find returns only active objects, so every control must be
    /// looked up while it is still active, before it is hidden below; if a name is not found, the
    /// GetComponent calls that follow throw.
    /// </summary>
    private void Awake()
    {
        Debug.Log($"{Time.fixedTime} UiHandler Awake");

        instance = this;
        uIHandler = this;

        if (victoryPanel != null)
        {
            victoryPanel.SetActive(false);
        }

        if (LossPanel != null)
        {
            LossPanel.SetActive(false);
        }

        ReturningToMenu = false;

        if (!InGame) // menu scene
        {
            CanvasGameObject = GameObject.Find("Canvas");

            NameInputGameObject = GameObject.Find("NameInput");
            JoinButtonGameObject = GameObject.Find("btn_connect");
            JoinGameButton = JoinButtonGameObject.GetComponentInChildren<Button>();

            LogInButtonGameObject = GameObject.Find("Login");

            ServerIPGameObject = GameObject.Find("ServerIpField");
            TextServerIPGameObject = GameObject.Find("TextServerIp");
            ServerIPDropdownGameObject = GameObject.Find("ServerIpDropdown");
            ServerPortGameObject = GameObject.Find("ServerPortField");
            TextServerPortGameObject = GameObject.Find("TextServerPort");
            ServerIPClear = GameObject.Find("IpClear");

            InputValidator = GameObject.Find("InputValidator");

            ThrustDisplay = GameObject.Find("ThrustDisplayShipSelect");
            CustomizationButton = GameObject.Find("CustomizationButton");

            // Error Message Textbox
            ErrorMessageTextBox = GameObject.Find("ErrorMessageTextBox");
            ErrorMessageText = ErrorMessageTextBox.GetComponent<TMP_Text>();
            ErrorMessageTextBox.SetActive(false);

            // hide ip address controls, dropdown, and clear button on startup
            ServerIPDropdownGameObject.SetActive(false);
            // These controls remain reachable through the references cached above, which is why
            // they were found before being deactivated.
            ServerIPGameObject.SetActive(false);
            TextServerIPGameObject.SetActive(false);
            ServerPortGameObject.SetActive(false);
            TextServerPortGameObject.SetActive(false);
            ServerIPClear.SetActive(false);

            // Shows the box with PersistentData.ErrorMessageForMenu, which carries text across
            // scene loads; the box is hidden first and then shown with that text.
            ErrorMessageTextBox.SetActive(true);
            ErrorMessageText.SetText(PersistentData.ErrorMessageForMenu);
        }
        else // main game scene
        {
            // sets all game elements to 100% transparency
            foreach (GameObject UIElement in UIToDisablePreGame)
            {
                // Each listed element must have a CanvasGroup; alpha 0 makes it invisible while it
                // stays active, so it can later be faded back in without reactivation.
                UIElement.GetComponent<CanvasGroup>().alpha = 0f;
            }

            if (VictoryMessageText != null)
            {
                // The message is copied once at scene load, so later changes to
                // GameParameters.UIVictoryMessage do not show here.
                VictoryMessageText.text = GameParameters.UIVictoryMessage;
            }

        }
    }

    /// <summary>
    /// Runs after Awake, so the references cached there are ready. In the menu it restores saved
    /// choices into the controls and the ship preview; in both scenes it then hides the
    /// customization elements and holds the canvas back until game parameters arrive.
    /// </summary>
    private void Start()
    {
        Debug.Log($"{Time.fixedTime} UiHandler Start");
        ReturningToMenu = false;

        if (!InGame)
        {
            Debug.Log($"{Time.fixedTime} Not in game uiHandler starting");

            SelectedShipDisplay = GameObject.Find("ShipDisplay");
            // ActivateCustomization moves and scales this parent, so it is taken from the
            // preview's transform here.
            ShipDisplayParent = SelectedShipDisplay.transform.parent.gameObject;

            SpriteSelectionSquare = GameObject.Find("SpriteSelectionSquare");
            SpriteSelectionSquare.SetActive(false);

            ColorSelectionSquare = GameObject.Find("ColorSelectionSquare");
            ColorSelectionSquare.SetActive(false);

            ThrustSelectionSquare = GameObject.Find("ThrustSelectionSquare");
            ThrustSelectionSquare.SetActive(false);

            IonSelectionSquare = GameObject.Find("IonSelectionSquare");
            IonSelectionSquare.SetActive(false);

            // Makes sure "PastIPs" exists and contains GameController.DefaultIP before the
            // dropdown is read further down.
            DefaultIPs();

            // initialize player name
            if (PersistentData.MyPlayerName != string.Empty)
            {
                playerNameInputField.text = PersistentData.MyPlayerName;
            }

            //other listener function code from inspector
            playerNameInputField.onValueChanged.AddListener(NameChanged);
            playerNameInputField.onEndEdit.AddListener(SubmitName);

            InputField ipField = ServerIPGameObject.GetComponent<InputField>();

            // initialize ServerResultUI ip
            if (PersistentData.ServerIP != string.Empty)
            {
                ipField.text = PersistentData.ServerIP;

                if (ipField != null)
                {
                    ipField.interactable = false;
                }
            }
            // Ending an edit stores the address in PersistentData and GameController and adds it
            // to the saved list.
            ipField.onEndEdit.AddListener(SubmitServerIP);


            InputField portField = ServerPortGameObject.GetComponent<InputField>();

            // The port field is always filled from PersistentData and locked, whether or not a
            // port was saved before.
            portField.text = PersistentData.ServerPort.ToString(); // set default even if doesn't exist

            if (portField != null)
            {
                portField.interactable = false;
            }
            portField.onEndEdit.AddListener(SubmitServerPort);

            Dropdown ipFieldDropdown = ServerIPDropdownGameObject.GetComponent<Dropdown>();
            // If the stored list lacks either the default address or the last used one, the list
            // is reset and its first entry is submitted; otherwise the last used entry is selected
            // again. Example: with no "RecentIP" saved, recent is "empty", no list contains it,
            // and the reset path runs.
            string recent = PlayerPrefs.GetString("RecentIP", "empty");
            List<string> pastIpsList = PlayerPrefs.GetString("PastIPs", "false").Split(',').ToList();
            if (!pastIpsList.Contains(GameController.DefaultIP)||!pastIpsList.Contains(recent))
            {
                ClearIPs();
                SelectIP(0);
            }
            else
            {
                SelectIP(pastIpsList.IndexOf(recent));
            }

            // initialize ship preferences if not set
            if (PersistentData.PlayerShipKey == string.Empty)
            {
                // Random.Range with int arguments excludes the maximum, so rIndex runs from 0 to
                // Length minus 1.
                int rIndex = UnityEngine.Random.Range(0, ShipSelectionBody.Length);
                PersistentData.PlayerShipKey = ShipSelectionBody[rIndex];
                SelectedShipDisplay.GetComponent<Image>().sprite = AssetLabeler.instance.ShipSpriteLabelsDict[ShipSelectionBody[rIndex]];
            }
            // The same fallback picks a random skin key; the sprite and material set in these two
            // blocks are replaced again by the block that follows.
            if (PersistentData.PlayerSkinKey == string.Empty)
            {
                int rIndex = UnityEngine.Random.Range(0, ShipSelectionColors.Length);
                PersistentData.PlayerSkinKey = ShipSelectionColors[rIndex];
                Material ShipMaterial = SelectedShipDisplay.GetComponent<Image>().material;
                ShipMaterial = new Material(ShipMaterial); // create a copy so we don't stomp on the asset
                ShipMaterial.SetTexture("Skin", AssetLabeler.instance.ShipTextureLabelsDict[ShipSelectionColors[rIndex]]);
                SelectedShipDisplay.GetComponent<Image>().material = ShipMaterial;
            }
        }

        // Rebuilds the preview from the stored keys. In dual-color mode the sprite key is the ship
        // key with the dual-color key appended, and the skin is the white texture; otherwise the
        // plain ship sprite gets the chosen skin. Example: ship key X with dual-color key Y looks
        // up sprite key XY.
        if (!InGame) // menu scene
        {
            Image ShipDisplayImage = SelectedShipDisplay.GetComponent<Image>();
            string skinKey;

            if (!PersistentData.UsingDualColor)
            {
                ShipDisplayImage.sprite = AssetLabeler.instance.ShipSpriteLabelsDict[PersistentData.PlayerShipKey];
                skinKey = PersistentData.PlayerSkinKey;
            }
            else
            {
                ShipDisplayImage.sprite = AssetLabeler.instance.ShipSpriteLabelsDict[PersistentData.PlayerShipKey + PersistentData.PlayerDualColorSkinKey];
                skinKey = GameParameters.ShipWhiteTextureKey;
            }

            Material ShipMaterial = ShipDisplayImage.material;
            // The material is cloned so that setting the Skin texture changes only this image and
            // not the shared asset; every skin change in this class makes the same copy.
            ShipMaterial = new Material(ShipMaterial);
            ShipMaterial.SetTexture("Skin", AssetLabeler.instance.ShipTextureLabelsDict[skinKey]);
            ShipDisplayImage.material = ShipMaterial;

            ThrustAnim = ThrustDisplay.GetComponent<Animator>();
            // The thrust animation is started by state name and then shifted vertically by the
            // offset for that ship; if the ship key is missing from StoreThrusterOffset, the
            // position stays as it was and an error is logged.
            ThrustAnim.Play(PersistentData.PlayerThrustKey);

            if(AssetLabeler.instance.StoreThrusterOffset.ContainsKey(PersistentData.PlayerShipKey))
            {
                float thrustOffset = AssetLabeler.instance.StoreThrusterOffset[PersistentData.PlayerShipKey];
                ThrustAnim.gameObject.transform.localPosition = new Vector3(0, thrustOffset, 0);
            }
            else
            {
                Debug.LogError($"{Time.fixedTime} Bad PlayerShipKey: {PersistentData.PlayerShipKey ?? "null"}");
            }
        }

        // turn off UI that isn't immediate
        if (CustomizationElements != null)
        {
            // Customization elements start hidden in both scenes and are shown by
            // ActivateCustomization; null entries are skipped.
            foreach (GameObject c in CustomizationElements)
            {
                c?.SetActive(false);
            }
        }

        CanvasInactive = false;
        // Until parameters are set up, the whole canvas is hidden and CanvasInactive records that,
        // so Update can show it once. CanvasGameObject is found only in the menu scene, so in the
        // game scene this path logs the error instead.
        if (!GameController.GameParametersSetup)
        {
            if (CanvasGameObject == null)
            {
                Debug.LogError($"{Time.fixedTime} CanvasGameObject is null. Did you forget to start on the Menu Scene?");
            }
            else
            {
                Debug.Log($"{Time.fixedTime} Deactivating game canvas until game parameters received");
                CanvasGameObject.SetActive(false);
                CanvasInactive = true;
            }
        }
    }

    /// <summary>
    /// The attribute only affects compile-time warnings; Unity still calls Update every frame. Both
    /// stop-key branches return early and skip the rest of the frame's work.
    /// </summary>
    [Obsolete]
    private void Update()
    {
        if (!InGame && InputHandler.IsStopServerPressed())
        {
            Debug.LogError($"{Time.fixedTime} ctl-alt-end pressed stopping ALL servers");
            // Stopping all servers is handed to ControlCenter.StartGetAllServerInfo with true.
            ControlCenter.instance.StartGetAllServerInfo(true);
            return;
        }
        else if (!InGame && InputHandler.IsStopGamePressed())
        {
            Debug.LogError($"{Time.fixedTime} alt-end pressed stopping current game");

            // PersistentData outlives the scene load that JoinGame starts, so the flag can still
            // be read in the game scene.
            PersistentData.ClientRequestsServerToEndGame = true;

            JoinGame();
            return;
        } 
        if (!InGame) // Main Menu Scene
        {

            // The thruster is shown only while the ship preview is visible in the hierarchy, and
            // the chosen animation is replayed whenever the Animator has moved to another state.
            ThrustDisplay.SetActive(SelectedShipDisplay.activeInHierarchy);

            if (ThrustAnim.gameObject.activeInHierarchy)
            {
                if (!ThrustAnim.GetCurrentAnimatorStateInfo(0).IsName(PersistentData.PlayerThrustKey))
                {
                    ThrustAnim.Play(PersistentData.PlayerThrustKey);
                }
            }
        }

        // Make the UI texts appear if needed
        if (GameController.GameParametersSetup && CanvasInactive)
        {
            Debug.Log($"{Time.fixedTime} Activating game canvas");
            if (CanvasGameObject == null)
            {
                Debug.LogError($"{Time.fixedTime} CanvasGameObject is null. Did you forget to start on the Menu Scene?");
            }
            else
            {
                CanvasGameObject.SetActive(true);
                CanvasInactive = false;
                NavbarLoginButton.instance.HandleLogout();
                Debug.Log($"{Time.fixedTime} Reactivated game canvas");
            }
        }

        // TAB selects the next text box like in all these other games!
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // Shift+Tab moves to the selectable above the current one and falls back to the last
            // selected object. Tab moves to the one below and falls back to an active
            // DefaultInputField taken from FindObjectsOfType.
            Selectable next = null;
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                if (system.currentSelectedGameObject != null
                    && system.currentSelectedGameObject.GetComponent<Selectable>() != null
                    && system.currentSelectedGameObject.GetComponent<Selectable>() != null)
                {
                    next = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
                }
                if (next == null)
                    next = system.lastSelectedGameObject ? system.lastSelectedGameObject.GetComponent<Selectable>() : null;
            }
            else
            {
                next = system.currentSelectedGameObject ? system.currentSelectedGameObject.GetComponent<Selectable>()?.FindSelectableOnDown() : null;

                if (next == null)
                {
                    next = UnityEngine.Object.FindObjectsOfType<DefaultInputField>().ToList().Where(obj => obj.gameObject.activeSelf).FirstOrDefault()?.thisSelectable;
                }
            }
            if (next != null)
            {
                // A TMP input field is clicked through code and its caret is placed after the last
                // character, so typing continues after the existing text.
                var inputfield = next.GetComponent<TMP_InputField>();
                if (inputfield != null)
                {
                    inputfield.OnPointerClick(new PointerEventData(system));
                    inputfield.caretPosition = inputfield.text.Length;
                }
                system.SetSelectedGameObject(next.gameObject, new BaseEventData(system));
            }
        }

        // Set up the loss panel only after we know it's "us"
        if (InGame)
        {
            LossPanel.SetActive(!GameController.instance.myPlayerAlive); // Note: This is placed here, so it runs continously, instead of just once.
            if (LossPanel.activeInHierarchy) // This is placed here, so it runs continously, instead of just once
            {
                // SpectatingName is not assigned in this class; the label is rebuilt every frame
                // while the loss panel shows.
                SpectatingButtonText.text = $"Spectating {SpectatingName}";
            }
        }

        // Update player kills whenever they change
        // Only in Game
        if (InGame && GameController.instance.GameStarted && GameController.instance.InPregame == false)
        {
            // Compares the shown text with the current kill count for PlayerShipID, and only when
            // it differs updates both panels and asks GameController to refresh the leaders.
            if (WinPlayerKills.text != GameController.instance.PlayerStats.PlayerKillsById[GameController.instance.PlayerShipID].ToString())
            {
                WinPlayerKills.text = GameController.instance.PlayerStats.PlayerKillsById[GameController.instance.PlayerShipID].ToString();
                LossPlayerKills.text = GameController.instance.PlayerStats.PlayerKillsById[GameController.instance.PlayerShipID].ToString();
                GameController.instance.UpdateTopLeaders(GameController.instance.PlayerShipID);
            }
        }

        // get rid of loss panel if we won
        if (IWon && LossPanel.activeInHierarchy)
        {
            // Update set the loss panel from myPlayerAlive earlier in this same frame, so this
            // later check wins once VictoryUI has run.
            LossPanel.SetActive(false);
        }

    }

    #region Input Handling

    // Get the port and set it as a PersistentData value
    public void SubmitServerPort(string port)
    {
        // int.Parse throws on empty, non-numeric or out-of-range text, and the catch only logs, so
        // both stored ports keep their old values. Example: "7777" stores 7777, while "77a"
        // changes nothing.
        try
        {
            PersistentData.ServerPort = int.Parse(port);
            GameController.ServerPort = PersistentData.ServerPort;
            Debug.Log($"{Time.fixedTime} SubmitServerIP Server Port {PersistentData.ServerPort}");
        }
        catch
        {
            Debug.LogError($"{Time.fixedTime} Bad port {port ?? "null"}");
        }
    }

    public void SubmitServerIP(string ip)
    {
        // No format check is made; any string is stored, added to the saved list and recorded as
        // "RecentIP".
        GameController.ServerIP = ip;
        PersistentData.ServerIP = ip;
        AddIP(ip);
        PlayerPrefs.SetString("RecentIP", ip);
        Debug.Log($"{Time.fixedTime} SubmitServerIP ServerIP {PersistentData.ServerIP}");
    }

    // validates that the characters are alright
    private void NameChanged(string name)
    {
        // The filtered text is written back into the field, so characters that InputValidator
        // rejects disappear as they are typed.
        NameInputGameObject.GetComponent<TMP_InputField>().text = InputValidator.GetComponent<InputValidator>().ValidateCharacters(name);
    }

    // saves the name 
    private void SubmitName(string name)
    {
        // An invalid name empties the field but leaves any previously saved
        // PersistentData.MyPlayerName unchanged.
        if (InputValidator.GetComponent<InputValidator>().ValidateInput(name))
        {
            PersistentData.MyPlayerName = name;
            Debug.Log("Player " + PersistentData.MyPlayerName);
        }
        else
        {
            NameInputGameObject.GetComponent<TMP_InputField>().text = "";
            Debug.LogWarning("Invalid username");
        }
    }

    // selects the given index and submits the selected ip
    private void SelectIP(int index)
    {
        Dropdown ipFieldDropdown = ServerIPDropdownGameObject.GetComponent<Dropdown>();
        ipFieldDropdown.value = index;
        // An index at or past the option count falls back to 0 before the option text is read.
        // Example: with three options, index 5 reads the first entry's text.
        if (index >= ipFieldDropdown.options.Count)
        {
            index = 0;
        }
        // The chosen text goes through SubmitServerIP, which updates "PastIPs" and "RecentIP", and
        // the options are then rebuilt.
        ServerIPGameObject.GetComponent<InputField>().text = ipFieldDropdown.options[index].text;
            SubmitServerIP(ipFieldDropdown.options[index].text);
        UpdateDropdown();
    }
    // sets the dropdown menu items to the items currently in the resent list
    private void UpdateDropdown()
    {
        // Builds one option for each comma-separated entry of "PastIPs" in stored order, so option
        // indices match the list indices used by SelectIP and IPDropdownChange. If the key was
        // never saved, the single option is the fallback text "false".
        if (ServerIPDropdownGameObject == null)
        {
            return;
        }
        List<Dropdown.OptionData> optionsList = new List<Dropdown.OptionData>();

        PlayerPrefs.GetString("PastIPs", "false").Split(',').ToList().ForEach(t => optionsList.Add(new Dropdown.OptionData(t)));

        ServerIPDropdownGameObject.GetComponent<Dropdown>().options = optionsList;
    }

    /// Manages the recentIPs preference
    private void AddIP(string ip)
    {
        // DefaultIPs runs first so that the defaults are present before the new address is
        // appended.
        DefaultIPs();

        List<string> ipsList = PlayerPrefs.GetString("PastIPs", "false").Split(',').ToList();
        // Duplicates are not added. New addresses are appended up to ten entries; at ten, entry 1
        // is removed instead of entry 0, so the first entry stays. Example: a full list of ten
        // loses entry 1, gains the new address at the end and still has ten entries.
        if (!ipsList.Contains(ip))
        {
            if (ipsList.Count < 10)
            {
                ipsList.Add(ip);
            }
            else
            {
                ipsList.RemoveAt(1);
                ipsList.Add(ip);
            }
        }
        string ipsString = string.Join(",", ipsList);

        PlayerPrefs.SetString("PastIPs", ipsString);

        if (ServerIPDropdownGameObject != null)
        {
            UpdateDropdown();
            // After UpdateDropdown the option order matches ipsList, so this index selects the
            // address just submitted.
            ServerIPDropdownGameObject.GetComponent<Dropdown>().value = ipsList.IndexOf(ip);
        }
    }

    // clears the recentIPs and sets it to defaults
    public void ClearIPs()
    {
        // Overwrites the list with a three-entry default, makes GameController.DefaultIP the
        // recent address, and clears the dropdown value before rebuilding the options.
        PlayerPrefs.SetString("PastIPs", "203.0.113.10,localhost,dev-host.example");
        PlayerPrefs.SetString("RecentIP", GameController.DefaultIP);
        ServerIPDropdownGameObject.GetComponent<Dropdown>().value = -1;
        UpdateDropdown();
    }

    /// Sets the defaults for the IP Addresses that we have stowed away
    private void DefaultIPs()
    {
        string pastIPs = PlayerPrefs.GetString("PastIPs", "false");
        // Resets the list when "PastIPs" was never saved, which reads back as the fallback
        // "false", or when it lacks GameController.DefaultIP. Contains here is a substring test on
        // the joined string, not a match against each entry.
        if (pastIPs == "false" || !pastIPs.Contains(GameController.DefaultIP))
        {
            ClearIPs();
        }
        UpdateDropdown();
    }

    // when the dropdown is selected, handles changing the selection and textbox contents
    public void IPDropdownChange()
    {
        DefaultIPs();
        // The stored list is read again instead of the option text; this relies on the options
        // being in the same order, with the dropdown's current value as the index.
        List<string> ipList = PlayerPrefs.GetString("PastIPs", "false").Split(',').ToList();
        int index = ServerIPDropdownGameObject.GetComponent<Dropdown>().value;
        string selectedIP = ipList[index];
        ServerIPGameObject.GetComponent<InputField>().text = selectedIP;
        SubmitServerIP(selectedIP);
        UpdateDropdown();
    }
    #endregion
    public void JoinGame()
    {
        Debug.Log($"{Time.fixedTime} JoinGame()");

        // With no address chosen, the defaults go through the same submit methods so that
        // PersistentData, GameController and the saved list all update; SubmitServerPort parses
        // GameController.DefaultPort, so that value must be numeric text.
        if (PersistentData.ServerIP == string.Empty)
        {
            Debug.LogWarning($"{Time.fixedTime} Using Default IP/Port");

            // These change the actual menu inputs
            SubmitServerIP(GameController.DefaultIP); 
            SubmitServerPort(GameController.DefaultPort); 
        }

        Debug.Log($"{Time.fixedTime} Loading Main Game Scene");
        // Build index 2 is the scene that InGame tests for, so the handler in the loaded scene
        // takes its game branches.
        SceneManager.LoadScene(2);
    }

    public void JoinGameFromGame()
    {
        Debug.Log($"{Time.fixedTime} JoinGameFromGame()");

        // Only spawns the SceneRejoiner prefab; any further work belongs to that object.
        Instantiate(SceneRejoiner, transform.position, Quaternion.identity);
    }
    public void RestartGame()
    {
        Debug.Log($"{Time.fixedTime} RestartGame()");

        // Goes through the static ReturnToMenu, so a second call made while already returning does
        // nothing.
        ReturnToMenu();
    }
    public void ExitGame()
    {
        Debug.LogWarning($"{Time.fixedTime} ExitGame()");

        // The shared client is disconnected and cleared before quitting; Application.Quit has no
        // effect inside the Unity editor.
        if (NetworkClient.networkClient != null)
        {
            NetworkClient.networkClient.Disconnect();
            NetworkClient.networkClient = null;
        }

        Application.Quit();
    }

    public void VictoryUI() // score board
    {
        if (victoryPanel != null)
        {
            victoryPanel.SetActive(true);
        }
        else
        {
            Debug.LogError("Victory panel is null");
        }
        // IWon is set even when the panel is missing, so Update still hides the loss panel.
        IWon = true;
    }

    public void LoadingUI(bool state = true)
    {
        // Shows the panel by default and hides it when passed false; a missing panel is ignored.
        if (loadingPanel != null)
        {
            loadingPanel.SetActive(state);
        }
    }

    public static void ReturnToMenu()
    {
        Debug.Log($"{Time.fixedTime} ReturnToMenu");

        // The guard stops repeated calls from disconnecting again or loading the menu twice; Awake
        // and Start reset it in the next scene.
        if (!ReturningToMenu)
        {
            ReturningToMenu = true;

            if (NetworkClient.networkClient != null)
            {
                NetworkClient.networkClient.Disconnect();
                NetworkClient.networkClient = null;
            }

            if (GameController.instance != null && GameController.instance.status != null)
            {
                // The status is marked disconnected only when both GameController.instance and its
                // status exist.
                GameController.instance.status.Connected = false;
            }

            // Loads build index 1; InGame is false there, so the handler in that scene takes the
            // menu branches.
            SceneManager.LoadScene(1);
        }
    }
    public void ChangeCustomText(string txt)
    {
        // txt_connected is looked up only until it is found, and later calls reuse the cached
        // component; the text is written only when the static uIHandler exists and has its
        // customText cached.
        if (customText == null)
        {
            GameObject go = GameObject.Find("txt_connected");
            if (go != null)
            {
                customText = go.GetComponent<TMP_Text>();
            }
        }

        if (uIHandler != null && uIHandler.customText != null)
        {
            customText.text = txt;
        }

    }
    // internal rendering and management for ui elements.
    public void SelectShip(string Selection)
    {
        // Each selection handler first shows a hidden preview. The sprite key follows the same
        // rule as Start, with the dual-color key appended to the new ship key in dual-color mode;
        // the skin material is left as it is.
        if (SelectedShipDisplay.activeSelf == false)
        {
            SelectedShipDisplay.SetActive(true);
        }
        PersistentData.PlayerShipKey = Selection;
        Image ShipDisplayImage = SelectedShipDisplay.GetComponent<Image>();
        if (!PersistentData.UsingDualColor)
        {
            ShipDisplayImage.sprite = AssetLabeler.instance.ShipSpriteLabelsDict[PersistentData.PlayerShipKey];
        }
        else
        {
            ShipDisplayImage.sprite = AssetLabeler.instance.ShipSpriteLabelsDict[PersistentData.PlayerShipKey + PersistentData.PlayerDualColorSkinKey];
        }
    }
    public void SelectColor(int Selection)
    {
        if (SelectedShipDisplay.activeSelf == false)
        {
            SelectedShipDisplay.SetActive(true);
        }

        Color NewColor;
        Image ShipDisplayImage = SelectedShipDisplay.GetComponent<Image>();
        // The chosen entry is parsed as an HTML color string; if parsing fails, the image tint is
        // unchanged, but the index is still saved.
        if (ColorUtility.TryParseHtmlString(ShipSelectionColors[Selection], out NewColor))
        {
            ShipDisplayImage.color = NewColor;
        }
        PersistentData.PlayerColorSelection = Selection;
    }
    public void SelectThrust(string Selection)
    {
        if (SelectedShipDisplay.activeSelf == false)
        {
            SelectedShipDisplay.SetActive(true);
        }
        // Plays the state named by Selection and saves it, and Update replays PlayerThrustKey
        // whenever the Animator leaves that state.
        ThrustDisplay.GetComponent<Animator>().Play(Selection);
        PersistentData.PlayerThrustKey = Selection;
    }
    public void SelectIon(string Selection)
    {
        // Only stores the key; nothing in this class previews the ion trail.
        PersistentData.PlayerIonTrailKey = Selection;
    }
    public void SelectSkin(string Selection)
    {
        if (SelectedShipDisplay.activeSelf == false)
        {
            SelectedShipDisplay.SetActive(true);
        }
        // An unknown skin key leaves the material unchanged, but the key is still saved and
        // dual-color mode is switched off. Leaving dual-color mode restores the plain ship sprite,
        // because dual-color sprites are looked up under the combined key.
        if (AssetLabeler.instance.ShipTextureLabelsDict.TryGetValue(Selection, out Texture2D value))
        {
            Material ShipMaterial = SelectedShipDisplay.GetComponent<Image>().material;
            ShipMaterial = new Material(ShipMaterial);

            ShipMaterial.SetTexture("Skin", value);
            SelectedShipDisplay.GetComponent<Image>().material = ShipMaterial;
        }
        if (PersistentData.UsingDualColor)
        {
            SelectedShipDisplay.GetComponent<Image>().sprite = AssetLabeler.instance.ShipSpriteLabelsDict[PersistentData.PlayerShipKey];
        }
        PersistentData.PlayerSkinKey = Selection;
        PersistentData.UsingDualColor = false;
    }
    public void SelectDualColorSkin(string Selection)
    {
        if (SelectedShipDisplay.activeSelf == false)
        {
            SelectedShipDisplay.SetActive(true);
        }
        PersistentData.PlayerDualColorSkinKey = Selection;
        // Looks up the sprite under the ship key plus the dual-color key; the material changes to
        // the white skin only when entering dual-color mode, because it is already white while
        // staying in it.
        string FullSelection = PersistentData.PlayerShipKey + Selection;
        SelectedShipDisplay.GetComponent<Image>().sprite = AssetLabeler.instance.ShipSpriteLabelsDict[FullSelection];
        if (!PersistentData.UsingDualColor)
        {
            Material ShipMaterial = SelectedShipDisplay.GetComponent<Image>().material;
            ShipMaterial = new Material(ShipMaterial);
            ShipMaterial.SetTexture("Skin", AssetLabeler.instance.ShipTextureLabelsDict[GameParameters.ShipWhiteTextureKey]);
            SelectedShipDisplay.GetComponent<Image>().material = ShipMaterial;
        }
        PersistentData.UsingDualColor = true;
    }
    public void MoveSpriteSelectionSquare(GameObject thisButton)
    {
        // Shows the marker, moves it onto the clicked button and parents it there so it follows
        // the button; RescueSelectionSquares undoes the parenting.
        if (!SpriteSelectionSquare.activeInHierarchy)
        {
            SpriteSelectionSquare.SetActive(true);
        }
        SpriteSelectionSquare.transform.position = thisButton.transform.position;
        SpriteSelectionSquare.transform.SetParent(thisButton.transform);
    }
    public void MoveColorSelectionSquare(GameObject thisButton)
    {
        // Same steps as MoveSpriteSelectionSquare, for the color marker.
        if (!ColorSelectionSquare.activeInHierarchy)
        {
            ColorSelectionSquare.SetActive(true);
        }
        ColorSelectionSquare.transform.position = thisButton.transform.position;
        ColorSelectionSquare.transform.SetParent(thisButton.transform);
    }
    public void MoveThrustSelectionSquare(GameObject thisButton)
    {
        // Same steps as MoveSpriteSelectionSquare, for the thrust marker.
        if (!ThrustSelectionSquare.activeInHierarchy)
        {
            ThrustSelectionSquare.SetActive(true);
        }
        ThrustSelectionSquare.transform.position = thisButton.transform.position;
        ThrustSelectionSquare.transform.SetParent(thisButton.transform);
    }
    public void MoveIonSelectionSquare(GameObject thisButton)
    {
        // Same steps as MoveSpriteSelectionSquare, for the ion marker.
        if (!IonSelectionSquare.activeInHierarchy)
        {
            IonSelectionSquare.SetActive(true);
        }
        IonSelectionSquare.transform.position = thisButton.transform.position;
        IonSelectionSquare.transform.SetParent(thisButton.transform);
    }
    public void SetSignoutPopup(GameObject Popup)
    {
            // Flips the popup's own active flag, so each call switches between shown and hidden.
            Popup.SetActive(!Popup.activeSelf);
    }
    public void SetPlayerMatchTime(float PlayerTime)
    {
        // Splits the seconds into whole minutes and whole remaining seconds, dropping the
        // fraction. Example: 125.7 gives 2 minutes and 5 seconds, shown as "2:05" on both stats
        // panels.
        int PlayerMinutes = Mathf.FloorToInt(PlayerTime / 60);
        int PlayerSeconds = Mathf.FloorToInt(PlayerTime - (PlayerMinutes * 60));
        string TimeText = string.Format("{0:0}:{1:00}", PlayerMinutes, PlayerSeconds);
        WinStatsTimeText.text = TimeText;
        LossStatsTimeText.text = TimeText;
    }
    public void ToggleStatsPanel(bool PlayerWon)
    {
        // Flips the win or loss stats panel and labels its button with the action of the next
        // click: "Spectate" while the stats show, "Stats" otherwise. activeInHierarchy is read
        // right after SetActive, so under an inactive parent the label reads "Stats".
        if (PlayerWon)
        {
            WinStatsPanel.SetActive(!WinStatsPanel.activeInHierarchy);
            if (WinStatsPanel.activeInHierarchy)
            {
                WinStatsButtonText.text = "Spectate";
            }
            else
            {
                WinStatsButtonText.text = "Stats";
            }
        }
        else
        {
            LossStatsPanel.SetActive(!LossStatsPanel.activeInHierarchy);
            if (LossStatsPanel.activeInHierarchy)
            {
                LossStatsButtonText.text = "Spectate";
            }
            else
            {
                LossStatsButtonText.text = "Stats";
            }
        }
    }
    public void DisplayKillerName(string NameText)
    {
        MyKiller.text = NameText;
    }
    public void ActivateCustomization()
    {
        // Shows every non-null element, moves and scales the preview parent to the customization
        // layout, and hides the button that opened it; nothing happens if the array itself is
        // null.
        if (CustomizationElements != null)
        {
            foreach (GameObject c in CustomizationElements)
            {
                if (c != null)
                {
                    c.SetActive(true);
                }
            }
            ShipDisplayParent.transform.localPosition = CustomizationShipPos;
            ShipDisplayParent.transform.localScale = CustomizationShipScale;
            CustomizationButton.SetActive(false);
        }
    }
    public void CreateRankString(int playersLeft)
    {

        string NumEnding = "";

        // Picks an ordinal suffix from a fixed set of cases: 1, 21, 31, 41 and 51 take "st"; the
        // matching values ending in 2 and 3 take "nd" and "rd"; every other value takes "th".
        // Example: 22 gives "22nd", and 11 and 12 give "11th" and "12th".
        switch (playersLeft)
        {
            case 1:
            case 21:
            case 31:
            case 41:
            case 51:
                NumEnding = "st";
                break;
            case 2:
            case 22:
            case 32:
            case 42:
            case 52:
                NumEnding = "nd";
                break;
            case 3:
            case 23:
            case 33:
            case 43:
            case 53:
                NumEnding = "rd";
                break;
            default:
                NumEnding = "th";
                break;
        }

        string RankString = playersLeft.ToString() + NumEnding;
       MyRankLoss.text = RankString;
    }
    public void RescueSelectionSquares()
    {
        // Detaches all four markers from the buttons they were parented to, so they no longer
        // follow, hide or get destroyed along with those buttons.
        SpriteSelectionSquare.transform.SetParent(null);
        ColorSelectionSquare.transform.SetParent(null);
        ThrustSelectionSquare.transform.SetParent(null);
        IonSelectionSquare.transform.SetParent(null);
    }
}
