using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Assets.Scripts;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The jobs that rest on the backend, played through the host's Menu scene: sign up, log in, the login page's errors,
// the store's purchases, the matchmaker, and the start-up.
public class BackendTests : IDisposable
{
    private static readonly Color Marked = new Color32(245, 178, 92, 255); // AccountPage's colour for a field in error

    private string titleCopy;

    // A copy of the title file, changed
    private string TitleCopy(Action<JObject> change)
    {
        JObject title = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "title.json")));
        change(title);
        titleCopy = Path.GetTempFileName();
        File.WriteAllText(titleCopy, title.ToString());
        return titleCopy;
    }

    public void Dispose()
    {
        if (NetworkClient.networkClient != null)
        {
            NetworkClient.networkClient.Disconnect();
            NetworkClient.networkClient = null;
        }
        if (titleCopy != null)
        {
            File.Delete(titleCopy);
        }
    }

    private static void LogIn(string user, string password)
    {
        Program.Click("Login");
        Program.Type("LoginUsernameField " + user);
        Program.Type("LoginPasswordField " + password);
        Program.Click("LoginButton");
        Host.Run(1f);
    }

    private static string Text(string name)
    {
        return Game.Find<TMP_Text>(name).text;
    }

    private static bool IsMarked(string field)
    {
        return Game.Find<TMP_InputField>(field).GetComponentInChildren<TextMeshProUGUI>().color == Marked;
    }

    private static string NavbarName()
    {
        return Game.Find<NavbarLoginButton>("NavbarLogin").ButtonText.text;
    }

    [Fact]
    public void SignUpThenLogInShowsTheNameInTheNavbar()
    {
        Game.StartMenu();
        Program.Click("HomeSignupButton");
        Program.Type("SignupUsernameField Comet");
        Program.Type("SignupEmailField comet@mail.example");
        Program.Type("SignupPasswordField Pilot1234");
        Program.Type("SignupConfirmPasswordField Pilot1234");
        Program.Click("SignupButton");
        Host.Run(0.5f);

        Assert.Contains("Signup Successful", Text("SignupErrorMessage"));
        Assert.Equal("Comet", Game.Find<TMP_InputField>("LoginUsernameField").text);
        Assert.Equal("Log In", NavbarName());

        Program.Type("LoginPasswordField Pilot1234");
        Program.Click("LoginButton");
        Host.Run(1f);

        Assert.True(ControlCenter.IsPlayerLoggedIn);
        Assert.Equal("Comet", NavbarName());
        Assert.Equal("Comet", PersistentData.MyPlayerName);
        Assert.Equal(500, PersistentData.Klinks); // the title's Klinks for a new account
        Assert.NotNull(GameObject.Find("SignedInHomePage"));
    }

    [Fact]
    public void WrongPasswordAndUnknownUserAreMarkedOnTheLoginPage()
    {
        Game.StartMenu();
        LogIn("nova", "Wrong1234");

        Assert.Contains("/Client/LoginWithPlayFab: Invalid username or password", Text("LoginErrorMessage"));
        Assert.True(IsMarked("LoginUsernameField"));
        Assert.True(IsMarked("LoginPasswordField"));
        Assert.False(AccountPage.instance.AccountNotFoundText.activeSelf);

        Program.Type("LoginUsernameField nobody");
        Program.Click("LoginButton");
        Host.Run(1f);

        Assert.Contains("/Client/LoginWithPlayFab: User not found", Text("LoginErrorMessage"));
        Assert.True(IsMarked("LoginUsernameField"));
        Assert.True(AccountPage.instance.AccountNotFoundText.activeSelf);
        Assert.False(ControlCenter.IsPlayerLoggedIn);
        Assert.Equal("Log In", NavbarName());
    }

    [Fact]
    public void PurchaseChargesKlinksAndMarksTheItemOwned()
    {
        Game.StartMenu();
        LogIn("nova", "Pilot1234");
        Assert.Equal(800, PersistentData.Klinks);

        Program.Click("StoreButton");
        Program.Click("Bat");
        Program.Click("PurchaseButton");
        Program.Click("ConfirmPurchaseButton");
        Host.Run(1f);

        Assert.Equal("Purchase Successful!", Text("PurchaseResultText"));
        Assert.Equal(550, PersistentData.Klinks);
        Assert.Contains(InventoryHandler.instance.AllInventoryItems, item => item.ItemId == "ShipBat");

        // opened again, the store shows the item owned instead of the Buy button
        Program.Click("StoreButton");
        Program.Click("Bat");
        Assert.NotNull(GameObject.Find("ItemOwnedText"));
        Assert.Null(GameObject.Find("PurchaseButton"));
    }

    [Fact]
    public void PurchaseIsRefusedWithTooFewKlinks()
    {
        Game.StartMenu();
        LogIn("rigel", "Pilot1234");
        Assert.Equal(50, PersistentData.Klinks);

        Program.Click("StoreButton");
        Program.Click("Bat");
        Program.Click("PurchaseButton");
        Assert.Equal("Bat", Text("PurchasePopupItem"));
        Assert.False(Game.Find<Button>("ConfirmPurchaseButton").interactable);

        Program.Click("ConfirmPurchaseButton");
        Host.Run(1f);

        Assert.Null(GameObject.Find("PurchaseResultText"));
        Assert.Equal(50, PersistentData.Klinks);
        Assert.DoesNotContain(InventoryHandler.instance.AllInventoryItems, item => item.ItemId == "ShipBat");
    }

    [Fact]
    public void MatchmakerPicksTheListedServer()
    {
        // the listed server on a port other than the client's default 8888, so only the backend's details can set it
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Game.StartMenu(TitleCopy(title => title["Servers"][0]["Port"] = port));

        Program.Click("btn_connect");
        for (int frame = 0; frame < 1500 && !Matchmaker.ServerPicked; frame++)
        {
            Host.Frame();
        }

        Assert.True(Matchmaker.ServerPicked);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("127.0.0.1", GameController.ServerIP);
        Assert.Equal(port, GameController.ServerPort);
    }

    [Fact]
    public void MatchmakerWithNoServerListedReturnsToTheMenuWithTheError()
    {
        Game.StartMenu(TitleCopy(title => title["Servers"] = new JArray()));

        Program.Click("btn_connect");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        for (int frame = 0; frame < 5000 && SceneManager.GetActiveScene().name == "Game"; frame++)
        {
            Host.Frame();
        }
        Host.Run(0.1f);

        Assert.False(Matchmaker.ServerPicked);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Contains("Unable to locate a server", Text("ErrorMessageTextBox"));
    }

    [Fact]
    public void StartUpWithAnUnknownTitleShowsTheStartupError()
    {
        Game.StartMenu(TitleCopy(title => title["TitleId"] = "AB12"));

        Assert.NotNull(GameObject.Find("CanvasStartupErrors"));
        Assert.Equal("Fatal Startup Error On Network:\n\n/Client/LoginWithCustomID: Invalid title ID", Game.Find<UnityEngine.UI.Text>("TextStartupErrors").text);
        Assert.False(GameController.GameParametersSetup);
    }

    [Fact]
    public void SignupChecksItsFieldsAndMarksTheBackendsRefusal()
    {
        Game.StartMenu();
        Program.Click("HomeSignupButton");

        Program.Type("SignupUsernameField a");
        Assert.Contains("Username too short", Text("SignupErrorMessage"));
        Program.Type("SignupEmailField comet@mail");
        Assert.Contains("Invalid Email", Text("SignupErrorMessage"));
        Assert.True(IsMarked("SignupEmailField"));
        Program.Type("SignupPasswordField Pilot1234");
        Program.Type("SignupConfirmPasswordField Pilot4321");
        Assert.Contains("Passwords must match", Text("SignupErrorMessage"));
        Assert.False(Game.Find<Button>("SignupButton").interactable);

        // the other fields right, the confirmation left empty: no sign up yet
        Program.Type("SignupUsernameField nova");
        Program.Type("SignupEmailField comet@mail.example");
        Program.Type("SignupConfirmPasswordField");
        Assert.False(Game.Find<Button>("SignupButton").interactable);

        // the fields right, but the user name is taken: the backend's error, on the user name field
        Program.Type("SignupConfirmPasswordField Pilot1234");
        Program.Click("SignupButton");
        Host.Run(0.5f);

        Assert.Contains("Username not available", Text("SignupErrorMessage"));
        Assert.True(IsMarked("SignupUsernameField"));
        Assert.False(IsMarked("SignupEmailField"));
    }

    [Fact]
    public void RecoveryEmailGoesOnlyToAKnownAddress()
    {
        Game.StartMenu();
        Program.Click("Login");
        Program.Click("ForgotPasswordButton");
        Program.Type("RecoveryEmailField nobody@mail.example");
        Program.Click("SendRecoveryButton");
        Host.Run(0.5f);
        Assert.Contains("Unable to send", Text("RecoveryResultText"));

        Program.Type("RecoveryEmailField nova@finalpilot.example");
        Program.Click("SendRecoveryButton");
        Host.Run(0.5f);
        Assert.Contains("Recovery e-mail sent", Text("RecoveryResultText"));
    }

    [Fact]
    public void LeaderboardsRankThePilotsAndShowThePlayersOwnSpot()
    {
        // Rigel never had a kills statistic: an increment starts it from zero
        Game.StartMenu(TitleCopy(title => title["Players"][5]["Statistics"] = new JObject()));
        ControlCenter.instance.IncrementLeaderboardData("5EED000000000005", LeaderboardHandler.kStatisticName, 3);
        Host.Run(0.5f);
        Program.Click("LeaderboardButton");
        Assert.NotNull(GameObject.Find("SignupText"));
        Assert.Null(GameObject.Find("PlayerEntry"));

        Program.Click("HomeButton");
        LogIn("vega", "Pilot1234");
        Program.Click("LeaderboardButton");
        Host.Run(0.5f);
        LeaderboardItem[] kills = Game.Find<LeaderboardHandler>("LeaderboardPage").kLayoutGroupParent.GetComponentsInChildren<LeaderboardItem>();
        Assert.Equal(new[] { "Nova", "Orion", "Vega" }, kills.Take(3).Select(item => item.NameText.text));
        Assert.Equal("240", kills[0].DataText.text);
        Assert.Equal("3", kills.Single(item => item.NameText.text == "Rigel").DataText.text);
        Assert.Equal("3", Game.Find<LeaderboardItem>("PlayerEntry").RankText.text);
        Assert.Null(GameObject.Find("SignupText"));

        Program.Click("WinsTab");
        Host.Run(0.5f);
        Assert.Equal("Orion", Game.Find<LeaderboardHandler>("LeaderboardPage").wLayoutGroupParent.GetComponentsInChildren<LeaderboardItem>()[0].NameText.text);
        Assert.Equal("4", Game.Find<LeaderboardItem>("PlayerEntry").RankText.text);
    }

    [Fact]
    public void BuyKlinksOpensThePaymentPageWithTheTokenAndCreditsNothing()
    {
        Game.StartMenu();
        Program.Click("BuyKlinksButton");
        Assert.NotNull(GameObject.Find("LoginPanel")); // logged out: the login page instead

        LogIn("nova", "Pilot1234");
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Program.Click("BuyKlinksButton");
            Host.Run(6f); // the balance check runs every 2.5 s
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Matches(@"Application\.OpenURL: https://secure\.xsolla\.com/paystation2/\?access_token=\w+", log.ToString());
        Assert.Contains("CheckOnPurchase co-routine checking klink balance", log.ToString());
        Assert.Equal(800, PersistentData.Klinks);
    }

    [Fact]
    public void InventorySelectsOwnedCosmeticsAndLogOutForgetsThePlayer()
    {
        Game.StartMenu();
        LogIn("admin", "AdminPass1");
        Assert.True(PersistentData.IsPlayerAdmin);

        Program.Click("ShipArrow");
        Program.Click("RedIcon");
        Program.Click("ThrusterPulseRedIcon");
        Assert.Equal("ShipArrow", PersistentData.PlayerShipKey);
        Assert.Equal("Red", PersistentData.PlayerSkinKey);
        Assert.Equal("ThrusterPulseRed", PersistentData.PlayerThrustKey);
        Assert.False(PersistentData.UsingDualColor);

        Program.Click("DualRedBlueIcon");
        Assert.True(PersistentData.UsingDualColor);
        Assert.Equal("DualRedBlue", PersistentData.PlayerDualColorSkinKey);

        Program.Click("NavbarLogin");
        Program.Click("SignoutConfirmButton");
        Host.Run(0.5f);
        Assert.False(ControlCenter.IsPlayerLoggedIn);
        Assert.Equal("Log In", NavbarName());
        Assert.NotNull(GameObject.Find("SignedOutHomePage"));
    }
}
