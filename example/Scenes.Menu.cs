// The Menu scene (build index 1): the managers kept across scenes (ControlCenter, AssetLabeler, SoundsLibrary), the
// account, store, inventory and leaderboard handlers, and the menu's canvas: navbar, the pages NavbarHandler opens
// (signed out and signed in home, account (log in and sign up), password recovery, store, leaderboards), the settings panel and the
// popups. UI elements sit at screen positions (y up) so that Tab finds the next field below.
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void BuildMenu()
    {
        // Managers, first as the script execution order wants ControlCenter
        GameObject controlCenterObject = Node("ControlCenter", null);
        ControlCenter controlCenter = controlCenterObject.AddComponent<ControlCenter>();
        controlCenter.CatalogItemsStorage = new System.Collections.Generic.List<CatalogItem>();
        FillAssetLabeler(Node("AssetLabeler", null).AddComponent<AssetLabeler>());
        FillSoundsLibrary(Node("SoundsLibrary", null).AddComponent<SoundsLibrary>());

        GameObject cameraObject = Node("Main Camera", null);
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>().orthographicSize = 540f;
        cameraObject.AddComponent<CameraKeepAspectRatio>();
        cameraObject.AddComponent<TestRadarFunction>();

        Node("EventSystem", null).AddComponent<UnityEngine.EventSystems.EventSystem>();
        Node("InputValidator", null).AddComponent<InputValidator>();
        UIHandler ui = Node("UIHandler", null).AddComponent<UIHandler>();
        AccountHandler accountHandler = Node("AccountHandler", null).AddComponent<AccountHandler>();
        StoreHandler store = Node("StoreHandler", null).AddComponent<StoreHandler>();
        InventoryHandler inventory = Node("InventoryHandler", null).AddComponent<InventoryHandler>();
        DisableDeveloperInfo developerInfo = Node("DeveloperInfo", null).AddComponent<DisableDeveloperInfo>();
        GameObject debugConsole = Node("DebugConsole", null);

        // Shown until the game parameters have come, and with the error when the start-up fails
        GameObject startupErrors = Node("CanvasStartupErrors", null);
        controlCenter.CanvaStartupErrors = startupErrors.AddComponent<Canvas>();
        startupErrors.AddComponent<CanvasStartupErrors>();
        LegacyLabel("TextStartupErrors", startupErrors.transform, 0f, 0f, "");

        // The menu, hidden by UIHandler until the game parameters have come
        GameObject canvas = Node("Canvas", null);
        canvas.AddComponent<Canvas>();
        Transform c = canvas.transform;

        GameObject navbarObject = Node("Navbar", c, 0f, 480f);
        NavbarHandler navbar = navbarObject.AddComponent<NavbarHandler>();
        Transform nav = navbarObject.transform;

        TextMeshProUGUI errorMessage = Label("ErrorMessageTextBox", c, 0f, 380f, "");
        errorMessage.gameObject.AddComponent<FlashingText>().ColorsToFlashBetween = Array(Color.red, Color.white);

        // The player's ship, shown on the home pages
        GameObject shipDisplayParent = Node("ShipDisplayParent", c, 0f, 150f);
        Image shipDisplay = Picture("ShipDisplay", shipDisplayParent.transform, 0f, 0f);
        GameObject thrustDisplay = Picture("ThrustDisplayShipSelect", shipDisplay.transform, 0f, StoreThrusterOffset, Art("Thrust")).gameObject;
        thrustDisplay.AddComponent<Animator>();
        GameObject spriteSquare = Picture("SpriteSelectionSquare", c, 0f, 0f, Art("SelectionSquare")).gameObject;
        GameObject colorSquare = Picture("ColorSelectionSquare", c, 0f, 0f, Art("SelectionSquare")).gameObject;
        Picture("ThrustSelectionSquare", c, 0f, 0f, Art("SelectionSquare"));
        Picture("IonSelectionSquare", c, 0f, 0f, Art("SelectionSquare"));

        // Server address controls (for developers; UIHandler hides them)
        Text ipLabel = LegacyLabel("TextServerIp", c, -800f, -420f, "Server IP");
        InputField ipField = LegacyField("ServerIpField", c, -650f, -420f);
        Dropdown ipDropdown = Dropdown("ServerIpDropdown", c, -450f, -420f, index => UIHandler.instance.IPDropdownChange());
        Text portLabel = LegacyLabel("TextServerPort", c, -800f, -480f, "Port");
        InputField portField = LegacyField("ServerPortField", c, -650f, -480f);
        Button ipClear = Button("IpClear", c, -450f, -480f, "Clear", () => UIHandler.instance.ClearIPs());

        // ---- pages ----
        GameObject signedOut = Panel("SignedOutHomePage", c);
        GameObject signedIn = Panel("SignedInHomePage", c, false);
        GameObject loginPage = Panel("AccountPage", c, false);
        GameObject recoveryPage = Panel("PasswordRecoveryPage", c, false);
        GameObject storePage = Panel("StorePage", c); // active while the catalog comes in, closed by the home page at the end of start-up
        GameObject leaderboardPage = Panel("LeaderboardPage", c, false);
        navbar.SignedOutHomePage = signedOut;
        navbar.SignedInHomePage = signedIn;
        navbar.HomePage = signedOut;
        navbar.LoginPage = loginPage;
        navbar.Pages = Array(signedOut, signedIn, loginPage, recoveryPage, storePage, leaderboardPage);

        // Signed out home: play as a guest with a name and a free ship, or log in / sign up
        Transform home = signedOut.transform;
        TMP_InputField nameInput = Field("NameInput", home, 0f, -100f, "Enter a name", true);
        Button("btn_connect", home, 0f, -180f, "Play", () => UIHandler.instance.JoinGame());
        Button("CustomizationButton", home, 0f, -260f, "Customize", () => UIHandler.instance.ActivateCustomization());
        Button("Login", home, -150f, -340f, "Log In", () => NavbarHandler.instance.OpenLoginPage());
        Button("HomeSignupButton", home, 150f, -340f, "Sign Up", () => NavbarHandler.instance.OpenLoginPage());
        GameObject shipChoices = Node("ShipChoices", home, -450f, -420f);
        for (int i = 0; i < FreeShipTypes.Length; i++)
        {
            string type = FreeShipTypes[i];
            Button choice = Button("Select" + type, shipChoices.transform, 100f * i, 0f, null);
            choice.GetComponent<Image>().sprite = Art(type);
            choice.onClick.AddListener(() => UIHandler.instance.SelectShip(type));
            choice.onClick.AddListener(() => UIHandler.instance.MoveSpriteSelectionSquare(choice.gameObject));
        }
        GameObject colorChoices = Node("ColorChoices", home, -100f, -500f);
        for (int i = 0; i < FreeSkins.Length; i++)
        {
            string skin = FreeSkins[i];
            Button choice = Button("Select" + skin, colorChoices.transform, 100f * i, 0f, skin);
            choice.GetComponent<Image>().sprite = Art(skin + "Icon");
            choice.onClick.AddListener(() => UIHandler.instance.SelectSkin(skin));
            choice.onClick.AddListener(() => UIHandler.instance.MoveColorSelectionSquare(choice.gameObject));
        }

        // Signed in home: play, and the inventory in a carousel of boxes
        Transform homeIn = signedIn.transform;
        Button("btn_connect", homeIn, 0f, -180f, "Play", () => UIHandler.instance.JoinGame());
        GameObject carouselObject = Node("InventoryCarousel", homeIn, 0f, -350f);
        SignedInCarousel carousel = carouselObject.AddComponent<SignedInCarousel>();
        Transform box = carouselObject.transform;
        GameObject shipsBox = InventoryBox("ShipsBox", box, -400f, "Ships", "ShipInventory");
        GameObject thrustersBox = InventoryBox("ThrustersBox", box, 0f, "Thrusters", "ThrustInventory");
        GameObject skinsBox = InventoryBox("SkinsBox", box, 400f, "Skins", "SkinInventory");
        GameObject ionTrailsBox = InventoryBox("IonTrailsBox", box, 800f, "Ion Trails", "IonTrailInventory");
        ionTrailsBox.SetActive(false);
        carousel.SelectionBoxes = Array(shipsBox, thrustersBox, skinsBox, ionTrailsBox);
        carousel.BoxPositions = Array(Node("BoxPosition1", box, -400f, 0f).transform, Node("BoxPosition2", box, 0f, 0f).transform, Node("BoxPosition3", box, 400f, 0f).transform);
        carousel.LeftButton = Button("CarouselLeft", box, -600f, 0f, "<", carousel.ShiftLeft).gameObject;
        carousel.RightButton = Button("CarouselRight", box, 600f, 0f, ">", carousel.ShiftRight).gameObject;
        carousel.LeftButtonGlow = Picture("CarouselLeftGlow", box, -600f, 0f, Art("ArrowGlow")).gameObject;
        carousel.RightButtonGlow = Picture("CarouselRightGlow", box, 600f, 0f, Art("ArrowGlow")).gameObject;
        inventory.InventoryEntryShip = inventoryEntryShip;
        inventory.InventoryEntryThruster = inventoryEntryThruster;
        inventory.InventoryEntrySkin = inventoryEntrySkin;
        inventory.InventoryEntryDualColorSkin = inventoryEntryDualColorSkin;
        inventory.ShipInventoryField = shipsBox.transform.Find("ShipInventory").gameObject;
        inventory.ThrustInventoryField = thrustersBox.transform.Find("ThrustInventory").gameObject;
        inventory.SkinInventoryField = skinsBox.transform.Find("SkinInventory").gameObject;

        // The account page: log in on the left, sign up on the right
        loginPage.AddComponent<AudioSource>();
        AccountPage account = loginPage.AddComponent<AccountPage>();
        accountHandler.AccountPage = loginPage;
        Transform login = Node("LoginPanel", loginPage.transform, -400f, 0f).transform;
        Label("LoginTitle", login, 0f, 280f, "Log In");
        account.LoginUsernameField = Field("LoginUsernameField", login, 0f, 200f, "Username", true);
        account.LoginPasswordField = Field("LoginPasswordField", login, 0f, 120f, "Password");
        account.LoginButtonGameObject = Button("LoginButton", login, 0f, 40f, "Log In", account.Login).gameObject;
        account.LoginErrorMessageField = Label("LoginErrorMessage", login, 0f, -40f, "");
        account.AccountNotFoundText = Label("AccountNotFoundText", login, 0f, -100f, "Account not found. Sign up?").gameObject;
        account.AccountNotFoundText.SetActive(false);
        Button("ForgotPasswordButton", login, 0f, -220f, "Forgot password?", () => NavbarHandler.instance.OpenPage(recoveryPage));
        Button("LoginBackButton", login, 0f, -300f, "Back", account.LoginBack);
        Transform signup = Node("SignupPanel", loginPage.transform, 400f, 0f).transform;
        Label("SignupTitle", signup, 0f, 280f, "Sign Up");
        account.SignupUsernameField = Field("SignupUsernameField", signup, 0f, 200f, "Username");
        account.SignupUsernameField.onEndEdit.AddListener(text => account.ValidateUsername());
        account.SignupEmailField = Field("SignupEmailField", signup, 0f, 120f, "Email");
        account.SignupEmailField.onEndEdit.AddListener(text => account.ValidateEmail());
        account.SignupPasswordField = Field("SignupPasswordField", signup, 0f, 40f, "Password");
        account.SignupPasswordField.onEndEdit.AddListener(text => account.ValidatePasswords());
        account.SignupConfirmPasswordField = Field("SignupConfirmPasswordField", signup, 0f, -40f, "Confirm password");
        account.SignupConfirmPasswordField.onEndEdit.AddListener(text => account.ValidatePasswords());
        account.SignupButtonGameObject = Button("SignupButton", signup, 0f, -120f, "Sign Up", account.Signup).gameObject;
        account.SignupErrorMessageField = Label("SignupErrorMessage", signup, 0f, -200f, "");
        Button("SignupBackButton", signup, 0f, -300f, "Clear", account.SignupBack);

        // Password recovery
        Transform recovery = recoveryPage.transform;
        PasswordRecovery passwordRecovery = recoveryPage.AddComponent<PasswordRecovery>();
        Label("RecoveryTitle", recovery, 0f, 200f, "Recover your password");
        passwordRecovery.EmailField = Field("RecoveryEmailField", recovery, 0f, 120f, "Email", true);
        Button("SendRecoveryButton", recovery, 0f, 40f, "Send", passwordRecovery.SendRecoveryEmail);
        passwordRecovery.ResultText = Label("RecoveryResultText", recovery, 0f, -40f, "");
        Button("RecoveryBackButton", recovery, 0f, -120f, "Back", () => NavbarHandler.instance.OpenLoginPage());

        // Store
        Transform shop = storePage.transform;
        Label("ShipsTitle", shop, -500f, 180f, "Ships");
        store.ShipsContentField = Grid("ShipsContent", shop, -500f, 100f).gameObject;
        Label("ThrustersTitle", shop, -500f, -20f, "Thrusters");
        store.ThrusterContentField = Grid("ThrustersContent", shop, -500f, -100f).gameObject;
        Label("SkinsTitle", shop, -500f, -220f, "Skins");
        store.SkinContentField = Grid("SkinsContent", shop, -500f, -300f).gameObject;
        store.StoreEntryShip = storeEntryShip;
        store.StoreEntryThruster = storeEntryThruster;
        store.StoreEntrySkin = storeEntrySkin;
        store.StoreEntryDualColorSkin = storeEntryDualColorSkin;
        Image displayShipImage = Picture("StoreDisplayShip", shop, 400f, 150f);
        StoreDisplayShip displayShip = displayShipImage.gameObject.AddComponent<StoreDisplayShip>();
        displayShip.ThrustDisplay = Picture("StoreThrustDisplay", displayShipImage.transform, 0f, StoreThrusterOffset, Art("Thrust")).gameObject;
        displayShip.ThrustDisplay.AddComponent<Animator>();
        store.DisplayShip = displayShipImage.gameObject;
        store.PurchaseButtonObject = Button("PurchaseButton", shop, 400f, -100f, "Buy", store.OpenPurchasePopup).gameObject;
        store.ItemOwnedText = Label("ItemOwnedText", shop, 400f, -100f, "Owned").gameObject;
        store.PurchaseResultText = Label("PurchaseResultText", shop, 400f, -180f, "");
        GameObject popup = Panel("PurchasePopup", shop, false);
        store.PurchasePopup = popup;
        store.PurchasePopupBackgroundBack = Picture("PurchasePopupBackgroundBack", popup.transform, 0f, 0f, Art("PopupBack"));
        store.PurchasePopupBackgroundFront = Picture("PurchasePopupBackgroundFront", popup.transform, 0f, 0f, Art("PopupFront"));
        store.PurchasePopupImage = Picture("PurchasePopupImage", popup.transform, 0f, 60f);
        store.PurchasePopupItem = Label("PurchasePopupItem", popup.transform, 0f, 0f, "");
        store.PurchasePopupPrice = Label("PurchasePopupPrice", popup.transform, 0f, -40f, "");
        store.ConfirmPurchaseButton = Button("ConfirmPurchaseButton", popup.transform, -100f, -100f, "Confirm", store.PreparePurchase);
        store.ConfirmPurchaseButton.gameObject.AddComponent<Animator>();
        Button("CancelPurchaseButton", popup.transform, 100f, -100f, "Cancel", store.ClosePurchase);
        store.PurchasePopupBackgroundPurple = Array(new Color(0.35f, 0.2f, 0.55f), new Color(0.55f, 0.35f, 0.8f));
        store.PurchasePopupBackgroundGrey = Array(new Color(0.3f, 0.3f, 0.3f), new Color(0.5f, 0.5f, 0.5f));

        // Leaderboards, with a tab for each statistic
        Transform board = leaderboardPage.transform;
        LeaderboardHandler leaderboard = leaderboardPage.AddComponent<LeaderboardHandler>();
        leaderboard.LeaderboardObjectPrefab = leaderboardEntry;
        leaderboard.StatText = Label("StatText", board, 0f, 360f, "");
        leaderboard.kLayoutGroupParent = Grid("KillsContent", board, 0f, 200f).gameObject;
        leaderboard.wLayoutGroupParent = Grid("WinsContent", board, 0f, 200f).gameObject;
        leaderboard.wLayoutGroupParent.SetActive(false);
        Toggle killsTab = Toggle("KillsTab", board, -150f, 300f, "Kills", true);
        Toggle winsTab = Toggle("WinsTab", board, 150f, 300f, "Wins", false);
        leaderboard.kTabHandler = Tab(killsTab, winsTab, leaderboard.kLayoutGroupParent, LeaderboardHandler.kStatisticName, leaderboard);
        leaderboard.wTabHandler = Tab(winsTab, killsTab, leaderboard.wLayoutGroupParent, LeaderboardHandler.wStatisticName, leaderboard);
        GameObject playerEntry = Node("PlayerEntry", board, 0f, -380f);
        leaderboard.PlayerLeaderboardEntry = playerEntry.AddComponent<LeaderboardItem>();
        leaderboard.PlayerLeaderboardEntry.RankText = Label("RankText", playerEntry.transform, -200f, 0f, "");
        leaderboard.PlayerLeaderboardEntry.NameText = Label("NameText", playerEntry.transform, 0f, 0f, "");
        leaderboard.PlayerLeaderboardEntry.DataText = Label("DataText", playerEntry.transform, 200f, 0f, "");
        leaderboard.SignupText = Label("SignupText", board, 0f, -380f, "Sign up to see your rank").gameObject;
        leaderboard.SignupText.AddComponent<FlashingText>().ColorsToFlashBetween = Array(Color.red, Color.magenta, Color.green);

        // Settings, over the page
        SettingsMenu settings = Settings(c, null);

        // Sign out popup, opened from the navbar's login button when logged in
        GameObject signoutPopup = Panel("SignoutPopup", c, false);
        Label("SignoutText", signoutPopup.transform, 0f, 40f, "Sign out?");
        Button("SignoutConfirmButton", signoutPopup.transform, -100f, -40f, "Sign Out", () => ControlCenter.instance.Logout(), () => UIHandler.instance.SetSignoutPopup(signoutPopup));
        Button("SignoutCancelButton", signoutPopup.transform, 100f, -40f, "Cancel", () => UIHandler.instance.SetSignoutPopup(signoutPopup));

        // Navbar
        Button("HomeButton", nav, -800f, 0f, "Home", () => NavbarHandler.instance.OpenHomePage());
        Button("StoreButton", nav, -600f, 0f, "Store", () => NavbarHandler.instance.OpenPage(storePage), () => StoreHandler.instance.ResetStore());
        Button("LeaderboardButton", nav, -400f, 0f, "Leaderboards", () => NavbarHandler.instance.OpenPage(leaderboardPage));
        Button("SettingsButton", nav, -200f, 0f, "Settings", settings.OpenSettings);
        Button buyKlinks = Button("BuyKlinksButton", nav, 400f, 0f, "Buy Klinks", () => ControlCenter.instance.BuyKlinks());
        TooltipDisplay klinksTooltip = buyKlinks.gameObject.AddComponent<TooltipDisplay>();
        klinksTooltip.Tooltip = Label("BuyKlinksTooltip", nav, 400f, -60f, "Klinks (KL) buy ships, thrusters, skins and ion trails in the store").gameObject;
        klinksTooltip.SourceObject = buyKlinks.gameObject;
        klinksTooltip.TrackObject = true;
        klinksTooltip.TrackObjectOffset = new Vector3(0f, -60f, 0f);
        Button navbarLogin = Button("NavbarLogin", nav, 650f, 0f, "Log In");
        navbarLogin.gameObject.AddComponent<NavbarLoginButton>().ButtonText = navbarLogin.GetComponentInChildren<TMP_Text>();
        navbarLogin.onClick.AddListener(() =>
        {
            if (ControlCenter.instance.IsPlayerLoggedInIfNotOpenLogin())
            {
                UIHandler.instance.SetSignoutPopup(signoutPopup);
            }
        });
        Button powerButton = Button("PowerButton", nav, 850f, 0f, null);
        PowerButton power = powerButton.gameObject.AddComponent<PowerButton>();
        powerButton.GetComponent<Image>().sprite = Art("Power");
        powerButton.onClick.AddListener(() => power.EnableToolTip(true));
        power.toolTip = Panel("PowerTooltip", nav);
        power.toolTip.transform.localPosition = new Vector3(800f, -80f, 0f);
        Label("PowerTooltipText", power.toolTip.transform, 0f, 0f, "Exit FinalPilot?");
        Button("ExitGameButton", power.toolTip.transform, -60f, -50f, "Exit", () => UIHandler.instance.ExitGame());
        Button("CancelExitButton", power.toolTip.transform, 60f, -50f, "Cancel", () => power.EnableToolTip(false));

        // After a match "Play again" comes back here and rejoins: SceneRejoiner shows the overlay's first child
        GameObject overlay = Node("MenuOverlay", null);
        Label("RejoinText", overlay.transform, 0f, 0f, "Joining the next match...").gameObject.SetActive(false);

        ui.menuButtons = Array<GameObject>();
        ui.ShipSelectionBody = FreeShipTypes;
        ui.ShipSelectionColors = FreeSkins;
        ui.playerNameInputField = nameInput;
        ui.UIToDisablePreGame = Array<GameObject>();
        ui.CustomizationElements = Array(shipChoices, colorChoices);
        ui.CustomizationShipPos = new Vector3(0f, 250f, 0f);
        ui.CustomizationShipScale = new Vector3(1.5f, 1.5f, 1f);
        SetPrivate(developerInfo, "StuffToDisable", Array(ipLabel.gameObject, ipField.gameObject, ipDropdown.gameObject, portLabel.gameObject, portField.gameObject, ipClear.gameObject, null));
        developerInfo.DebugConsole = debugConsole;
    }

    // The settings panel of both scenes (closed until opened): quality and anti-aliasing with their arrows, vsync,
    // master volume, credits; the back button (hidden in the match) and the close button close it, in the match back
    // to the game past the pause panel
    private static SettingsMenu Settings(Transform parent, GameObject pausePanel)
    {
        GameObject settingsObject = Panel("SettingsPanel", parent, false);
        SettingsMenu settings = settingsObject.AddComponent<SettingsMenu>();
        settings.pausePanel = pausePanel;
        Transform set = settingsObject.transform;
        Label("SettingsTitle", set, 0f, 280f, "Settings");
        Button("SettingsCloseButton", set, 400f, 280f, "X", settings.CloseSettings);
        Label("QualityTitle", set, -400f, 200f, "Quality");
        Button("QualityLeft", set, -200f, 200f, "<", () => settings.QualityDirection(true));
        settings.QualityDropdown = Dropdown("QualityDropdown", set, 0f, 200f, index => settings.QualityDropdownChanged());
        Button("QualityRight", set, 200f, 200f, ">", () => settings.QualityDirection(false));
        Label("AATitle", set, -400f, 120f, "Anti-aliasing");
        Button("AALeft", set, -200f, 120f, "<", () => settings.AADirection(true));
        settings.AADropdown = Dropdown("AADropdown", set, 0f, 120f, index => settings.AADropdownChanged());
        Button("AARight", set, 200f, 120f, ">", () => settings.AADirection(false));
        settings.VsyncToggle = Toggle("VsyncToggle", set, 0f, 40f, "VSync", false, on => settings.VsyncToggleChanged());
        Label("VolumeTitle", set, -400f, -40f, "Master volume");
        settings.MasterVolumeSlider = Slider("MasterVolumeSlider", set, 0f, -40f, value => settings.MasterVolumeChanged());
        Button("CreditsButton", set, 0f, -120f, "Credits", () => settings.CreditsTab.SetActive(true));
        settings.backButton = Button("SettingsBackButton", set, 0f, -200f, "Back", settings.CloseSettings).gameObject;
        GameObject credits = Panel("CreditsTab", set, false);
        settings.CreditsTab = credits;
        settings.CreditsText = Label("CreditsText", credits.transform, 0f, 0f, "FinalPilot.51.8g\nClient 1.0g\nThanks for playing!");
        Button("CreditsCloseButton", credits.transform, 0f, -280f, "Close", () => credits.SetActive(false));
        return settings;
    }

    // A box of the signed-in carousel: a title and the grid the inventory fills
    private static GameObject InventoryBox(string name, Transform parent, float x, string title, string gridName)
    {
        GameObject box = Node(name, parent, x, 0f);
        Label(name + "Title", box.transform, 0f, 80f, title);
        Grid(gridName, box.transform, 0f, 0f);
        return box;
    }

    // A leaderboard tab: its toggle shows its content and the statistic, and turns the other tab off (a toggle group)
    private static TabHandler Tab(Toggle toggle, Toggle other, GameObject content, string statistic, LeaderboardHandler leaderboard)
    {
        TabHandler tab = toggle.gameObject.AddComponent<TabHandler>();
        tab.ContentObject = content;
        tab.TitleOfTab = statistic;
        toggle.onValueChanged.AddListener(tab.OnToggleState);
        toggle.onValueChanged.AddListener(on =>
        {
            if (on)
            {
                other.isOn = false;
                leaderboard.UpdateStatText();
                leaderboard.DisplayPlayerSpotForStatistic(statistic);
            }
        });
        return tab;
    }

    // A [SerializeField] private field, as the editor sets it
    private static void SetPrivate(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }
}
