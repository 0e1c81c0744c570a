using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in (issue 3), through the game's own components in the host's scenes: the player loop and time,
// Screen and Camera, the scene loads that keep only DontDestroyOnLoad objects, and Instantiate of the ship resource.
public class EngineTests
{
    // The kill feed's lines without their colour tags
    private static string[] FeedLines()
    {
        string text = Game.Find<TextMeshProUGUI>("KillFeedText").text;
        return Regex.Replace(text, "<[^>]*>", "").Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void KillFeedListsTheNewestMessagesAndDropsEachAfterSecondsToLive()
    {
        WorldTests.StartGameScene();
        KillFeedSimpleHandler feed = KillFeedSimpleHandler.instance;

        feed.AddKillFeedMessage("Vega", "Rigel", KillFeedSimpleHandler.CauseOfDeath.Enemy);
        Host.Run(1f);
        feed.AddKillFeedMessage("Nova", "", KillFeedSimpleHandler.CauseOfDeath.Zone);
        feed.AddKillFeedMessage("Orion", "Vega", KillFeedSimpleHandler.CauseOfDeath.Collision);
        Host.Run(0.1f);
        Assert.Equal(new[] { "Orion crashed into Vega and died", "Nova succumbed to the Zone", "Rigel killed Vega" }, FeedLines());

        Host.Run(feed.SecondsToLive - 1f); // the first message has lived its time, the others not yet
        Assert.Equal(new[] { "Orion crashed into Vega and died", "Nova succumbed to the Zone" }, FeedLines());
        Host.Run(1f);
        Assert.Empty(FeedLines());

        for (int i = 1; i <= feed.MaximumItems + 1; i++)
        {
            feed.AddKillFeedMessage("Pilot" + i, "", KillFeedSimpleHandler.CauseOfDeath.OutOfBounds);
        }
        Host.Run(0.1f);
        Assert.Equal(feed.MaximumItems, FeedLines().Length);
        Assert.Equal("Pilot" + (feed.MaximumItems + 1) + " wandered too far.", FeedLines()[0]);
        Assert.Equal("Pilot2 wandered too far.", FeedLines().Last());
    }

    [Fact]
    public void CameraLetterboxesA4To3ScreenAndPillarboxesAWideOne()
    {
        Game.StartMenu();
        Camera camera = Game.Find<Camera>("Main Camera");
        int width = Screen.width;
        int height = Screen.height;
        try
        {
            Screen.SetResolution(1024, 768, false);
            Host.Run(0.1f);
            Rect rect = camera.rect;
            Assert.Equal(new[] { 0f, 0.125f, 1f, 0.75f }, new[] { rect.x, rect.y, rect.width, rect.height }, new Close());

            Screen.SetResolution(2560, 1080, false);
            Host.Run(0.1f);
            rect = camera.rect;
            Assert.Equal(new[] { 0.125f, 0f, 0.75f, 1f }, new[] { rect.x, rect.y, rect.width, rect.height }, new Close());
        }
        finally
        {
            Screen.SetResolution(width, height, false);
        }
    }

    [Fact]
    public void TopThreeRanksKillsAndUpdatesOnlyWhenTheKillerReachesTheBoard()
    {
        WorldTests.StartGameScene();
        GameController controller = GameController.instance;
        Transform board = GameObject.Find("EliminationLeaders").transform;
        Assert.False(board.Find("Leader1").gameObject.activeSelf); // hidden until the first kills come

        for (int i = 0; i < controller.PlayerNames.Length; i++)
        {
            controller.PlayerNames[i] = "Pilot" + i; // as the server's name set gives every ship a name
        }
        int[] kills = controller.PlayerStats.PlayerKillsById;
        kills[4] = 2;
        kills[7] = 5;
        kills[9] = 2;
        kills[12] = 1;
        controller.UpdateTopLeaders(7);

        string Row(int n) => board.Find($"Leader{n}/Leader{n}Name").GetComponent<TextMeshProUGUI>().text + " " + board.Find($"Leader{n}/Leader{n}Kills").GetComponent<TextMeshProUGUI>().text;
        Assert.True(board.Find("Leader1").gameObject.activeSelf);
        Assert.Equal(new[] { "Pilot7 5", "Pilot4 2", "Pilot9 2" }, new[] { Row(1), Row(2), Row(3) });
        Assert.Equal(new[] { "Pilot7", "Pilot4", "Pilot9" }, controller.LeadersInGame);
        Assert.Equal(2, controller.LeaderboardLowestKills);

        // A killer below the board's lowest count changes nothing; one reaching it ranks everyone again
        kills[9] = 4;
        controller.UpdateTopLeaders(12);
        Assert.Equal(new[] { "Pilot7 5", "Pilot4 2", "Pilot9 2" }, new[] { Row(1), Row(2), Row(3) });
        kills[12] = 6;
        controller.UpdateTopLeaders(12);
        Assert.Equal(new[] { "Pilot12 6", "Pilot7 5", "Pilot9 4" }, new[] { Row(1), Row(2), Row(3) });
        Assert.Equal(4, controller.LeaderboardLowestKills);

        // Fewer than three names (every other ship shares one): the board shows the two
        for (int i = 0; i < controller.PlayerNames.Length; i++)
        {
            controller.PlayerNames[i] = i == 12 ? "Pilot12" : "Pilot";
        }
        controller.UpdateTopLeaders(12);
        Assert.Equal(new[] { "Pilot12 6", "Pilot 0" }, new[] { Row(1), Row(2) });
        Assert.Equal(0, controller.LeaderboardLowestKills);
    }

    [Fact]
    public void PlayAgainReloadsTheScenesKeepingOnlyTheDontDestroyOnLoadManagers()
    {
        WorldTests.StartGameScene();
        ControlCenter controlCenter = ControlCenter.instance;
        SoundsLibrary sounds = SoundsLibrary.Instance;
        AssetLabeler labeler = AssetLabeler.instance;
        GameController firstController = GameController.instance;
        Assert.Null(GameObject.Find("Navbar")); // the menu's objects went with the menu

        UIHandler.instance.JoinGameFromGame(); // "Play Again": the rejoiner goes back to the menu and joins again
        Host.Run(0.5f);

        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.True(firstController == null);
        Assert.True(GameController.instance != null);
        Assert.Empty(Object.FindObjectsOfType<SceneRejoiner>());
        Assert.Same(controlCenter, Assert.Single(Object.FindObjectsOfType<ControlCenter>()));
        Assert.Same(sounds, Assert.Single(Object.FindObjectsOfType<SoundsLibrary>()));
        Assert.Same(labeler, Assert.Single(Object.FindObjectsOfType<AssetLabeler>()));
    }

    [Fact]
    public void InstantiatedShipsReferToTheirOwnPartsAndThePrefabKeepsItsOwn()
    {
        WorldTests.StartGameScene();
        GameObject prefab = Resources.Load("StandardShip") as GameObject;
        Ship[] ships = new Ship[2];
        for (int id = 0; id < ships.Length; id++)
        {
            // as GameController.CreateShip makes a ship
            ships[id] = Object.Instantiate(prefab, new Vector2(50f * id, 0f), Quaternion.identity).GetComponent<Ship>();
            ships[id].SpaceObjectId = id;
            GameController.instance.AllSpaceGameObjects[id] = ships[id];
        }
        Host.Run(0.1f);

        foreach (Ship ship in ships.Append(prefab.GetComponent<Ship>()))
        {
            GameObject root = ship.gameObject;
            Component[] parts = { ship.myShieldObject.transform, ship.thrustObj.transform, ship.ThrustAnim.transform, ship.ZoneFilter.transform,
                ship.mapMarker.transform, ship.radarMarker.transform, ship.ThrusterIonTrail.transform, ship.LeftWing, ship.RightWing,
                ship.NametagPosition, ship.HealthTagPosition, ship.ionTrailPresets[3].transform, ship.ionTrailPresets[3].GetComponent<IonTrail>().TrailObjects[1] };
            Assert.All(parts, part => Assert.True(Within(part, root), part.name + " of " + root.name));
        }
        Assert.All(ships, ship => Assert.Same(prefab.GetComponent<Ship>().bulletPrefab, ship.bulletPrefab));
        Assert.All(ships, ship => Assert.True(Within(ship.shipTip.transform, ship.gameObject))); // found by path "/StandardShip(Clone)<id>/Nose/Tip"
    }

    private static bool Within(Component part, GameObject root)
    {
        for (Transform t = part.transform; t != null; t = t.parent)
        {
            if (t.gameObject == root)
            {
                return true;
            }
        }
        return false;
    }

    private class Close : System.Collections.Generic.IEqualityComparer<float>
    {
        public bool Equals(float a, float b) => System.Math.Abs(a - b) < 1e-4f;
        public int GetHashCode(float value) => 0;
    }
}
