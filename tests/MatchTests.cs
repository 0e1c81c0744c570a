using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Assets.Scripts;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Joining and playing a match (issue 7): the game joins as the Menu's Play button does (the Matchmaker picks the server
// the backend lists, here the game server stand-in started on a free loopback port), and the second player is the test
// itself speaking the protocol over a WebSocket.
public class MatchTests : IClassFixture<MatchTests.Server>, IDisposable
{
    private const string PilotName = "Rookie";
    private const string OtherName = "Bravo";

    private readonly Server server;
    private Player other;

    public MatchTests(Server server)
    {
        this.server = server;
    }

    // The game server stand-in on a free loopback port, and a title file listing it for the Matchmaker.
    public class Server : IDisposable
    {
        public readonly int Port;
        public readonly string TitleFile;
        private readonly Process process;
        private readonly StringBuilder log = new StringBuilder();

        public Server()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            string source = Path.Combine(AppContext.BaseDirectory, "title.json"); // the backend's data, copied next to the tests
            JObject title = JObject.Parse(File.ReadAllText(source));
            foreach (JObject listed in title["Servers"])
            {
                listed["Port"] = Port;
            }
            TitleFile = Path.Combine(Path.GetTempPath(), "title-match-" + Port + ".json");
            File.WriteAllText(TitleFile, title.ToString());

            ManualResetEventSlim listening = new ManualResetEventSlim();
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + " " + Port)
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            process = Process.Start(start);
            process.OutputDataReceived += (sender, e) =>
            {
                lock (log)
                {
                    log.AppendLine(e.Data);
                }
                if (e.Data != null && e.Data.Contains("listening"))
                {
                    listening.Set();
                }
            };
            process.BeginOutputReadLine();
            Assert.True(listening.Wait(TimeSpan.FromSeconds(20)), "the game server stand-in did not start");
        }

        public string Log
        {
            get
            {
                lock (log)
                {
                    return log.ToString();
                }
            }
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit();
            }
            File.Delete(TitleFile);
        }
    }

    // The second player: the client's protocol over a plain WebSocket (each message text deflated with the project's
    // Compression), keeping every message the server sends.
    private class Player : IDisposable
    {
        public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();
        public int ShipId = -1;
        public Vector2 Spot;
        private readonly ClientWebSocket socket = new ClientWebSocket();

        public Player(int port)
        {
            socket.ConnectAsync(new Uri("ws://127.0.0.1:" + port + "/"), CancellationToken.None).Wait(TimeSpan.FromSeconds(10));
            new Thread(ReceiveLoop) { IsBackground = true }.Start();
        }

        public void Send(string text)
        {
            byte[] data = Compression.CompressToByte(Encoding.UTF8.GetBytes(text));
            socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, CancellationToken.None).Wait();
        }

        public void Input(ObjectControlCommand occ)
        {
            Send("INPUT:" + occ.Serialize());
        }

        // Flies (and fires) its ship: where it is, the way it points, how fast it goes.
        public void Fly(Vector2 position, float angle, Vector2 velocity, bool fire = false)
        {
            ObjectControlCommand.AllShipsPositionsClass state = new ObjectControlCommand.AllShipsPositionsClass(position,
                GameParameters.MaxHealth, GameParameters.MaxEnergy, GameParameters.MaxShield, angle, velocity, false);
            Input(new ObjectControlCommand(ShipId, state, false, false, false, false, fire));
        }

        // READY with a name and ship look; the server answers with the ship (its spot) and the ship id.
        public void Ready()
        {
            Send("CONNECT:");
            Send("READY:" + OtherName + " (ShipShuttle,White,,ThrusterPulseBlue,IonColorWhite,False);TESTPLAYER");
            RunUntil(() => ShipId >= 0, 5f);
            Assert.True(ShipId >= 0, "the test player got no ship id");
        }

        public bool Got(string prefix)
        {
            return Received.Any(m => m.StartsWith(prefix));
        }

        private void ReceiveLoop()
        {
            byte[] chunk = new byte[65536];
            MemoryStream message = new MemoryStream();
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult result = socket.ReceiveAsync(new ArraySegment<byte>(chunk), CancellationToken.None).Result;
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }
                    message.Write(chunk, 0, result.Count);
                    if (!result.EndOfMessage)
                    {
                        continue;
                    }
                    byte[] data = message.ToArray();
                    message.SetLength(0);
                    string text = Compression.DecompressToString(data, data.Length);
                    if (text == null)
                    {
                        continue;
                    }
                    if (text.StartsWith("S:"))
                    {
                        ObjectControlCommand occ = ObjectControlCommand.CreateFromSerial(text.Substring(2));
                        if (occ.Command == ObjectControlCommand.eCommand.SyncClients)
                        {
                            continue;
                        }
                        if (occ.Command == ObjectControlCommand.eCommand.CreateShip && ShipId < 0)
                        {
                            Spot = new Vector2(occ.X, occ.Y);
                        }
                        if (occ.Command == ObjectControlCommand.eCommand.SetPlayerShipNumber)
                        {
                            ShipId = occ.SpaceObjectId;
                        }
                    }
                    Received.Enqueue(text);
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            try
            {
                if (socket.State == WebSocketState.Open)
                {
                    socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).Wait(TimeSpan.FromSeconds(2));
                }
            }
            catch (Exception)
            {
            }
            socket.Dispose();
        }
    }

    // ---- helpers ----

    private static GameController Controller
    {
        get { return GameController.instance; }
    }

    // Runs frames in real time (network traffic flows) until the condition holds or the time is up.
    private static void RunUntil(Func<bool> condition, float seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition() && clock.Elapsed.TotalSeconds < seconds)
        {
            Host.Run(0.1f, true);
        }
    }

    // The guest joins from the Menu with the Play button and gets its ship.
    private void Join()
    {
        Game.StartMenu(server.TitleFile);
        Program.Type("NameInput " + PilotName);
        Program.Click("btn_connect");
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == Scenes.GameIndex && Controller.PlayerShipID >= 0 && Controller.TimeToGameStart > 0, 15f);
        Assert.True(Controller.PlayerShipID >= 0, "the client got no ship id; server log:\n" + server.Log);
    }

    // Both players in the match, begun at once (the test player's ForceGameStart, as the admin's Alt+7 sends it).
    private void JoinAndBegin()
    {
        Join();
        other = new Player(server.Port);
        other.Ready();
        other.Input(new ObjectControlCommand(other.ShipId, ObjectControlCommand.eCommand.ForceGameStart));
        RunUntil(() => Controller.GameStarted && !Controller.InPregame && Controller.AllSpaceGameObjects[other.ShipId] != null, 5f);
        Assert.True(Controller.GameStarted && !Controller.InPregame, "the match did not begin");
        Assert.NotNull(Controller.AllSpaceGameObjects[other.ShipId]);
    }

    // Without rich text tags, spaces collapsed (the game parses a name "Bravo (look)" as "Bravo ")
    private static string Plain(string text)
    {
        return Regex.Replace(Regex.Replace(text ?? string.Empty, "<[^>]*>", string.Empty), "\\s+", " ").Trim();
    }

    private static bool Showing(string name)
    {
        GameObject go = GameObject.Find(name);
        return go != null && go.activeInHierarchy;
    }

    // The game leaves the shared server (its DISCONNECT ends the match there), and so does the test player.
    public void Dispose()
    {
        NetworkClient.networkClient?.Disconnect();
        other?.Dispose();
        Host.Reset();
    }

    // ---- tests ----

    [Fact]
    public void ReadyingGetsShipIdAndShipThenCountdownAndBegin()
    {
        Join();
        int id = Controller.PlayerShipID;
        Ship ship = Controller.AllSpaceGameObjects[id] as Ship;
        Assert.NotNull(ship);
        Assert.True(Controller.status.Connected);
        Assert.Equal(id, ship.SpaceObjectId);
        Assert.Equal(PilotName, Plain(Controller.PlayerNames[id]));
        Assert.True(Controller.InPregame);
        Assert.InRange(Controller.TimeToGameStart, 0.1f, GameParameters.TimeToGameFastStart);
        Host.Run(0.1f);
        Assert.True(Vector2.Distance(Controller.myStartingSpot, ship.GetPosition()) < 0.01f, "the ship is not at its spawn spot");
        Assert.Contains("Match Starts In", Game.Find<TMPro.TextMeshProUGUI>("CountdownText").text);

        // The countdown runs out: the server's begin reaches the game.
        RunUntil(() => !Controller.InPregame, GameParameters.TimeToGameFastStart + 3f);
        Host.Run(0.1f); // the countdown hides on the next fixed step
        Assert.False(Controller.InPregame);
        Assert.True(Controller.GameStarted);
        Assert.False(Controller.gameOver);
        Assert.False(Showing("CountdownText"));
        Assert.Same(ship, Controller.AllSpaceGameObjects[id]);
    }

    [Fact]
    public void OtherPlayersMovementReachesTheGame()
    {
        JoinAndBegin();
        SpaceObject copy = Controller.AllSpaceGameObjects[other.ShipId];
        Assert.Equal(OtherName, Plain(Controller.PlayerNames[other.ShipId]));
        Assert.True(Vector2.Distance(other.Spot, copy.GetPosition()) < 1f, "the other ship is not at its spawn spot");

        Vector2 target = other.Spot + new Vector2(-200f, 120f);
        other.Fly(target, 90f, Vector2.zero);
        RunUntil(() => Vector2.Distance(target, copy.GetPosition()) < 1f, 3f);

        Assert.True(Vector2.Distance(target, copy.GetPosition()) < 1f, "the other ship did not move: " + copy.GetPosition());
        Assert.Equal(90f, copy.GetRotation(), 1f);
    }

    [Fact]
    public void ShotThatKillsShowsInKillFeedAndLossPanel()
    {
        JoinAndBegin();
        int id = Controller.PlayerShipID;
        Vector2 victim = Controller.AllSpaceGameObjects[id].GetPosition();

        // The test player sits below the game's ship, points up at it and fires until it dies.
        Stopwatch clock = Stopwatch.StartNew();
        while (Controller.myPlayerAlive && clock.Elapsed.TotalSeconds < 10)
        {
            other.Fly(victim + new Vector2(0f, -80f), 0f, Vector2.zero, true);
            Host.Run(0.3f, true);
        }
        Host.Run(0.3f, true);
        RunUntil(() => other.Got("E:"), 5f); // the test player's messages come on its own thread

        Assert.False(Controller.myPlayerAlive);
        Assert.Null(Controller.AllSpaceGameObjects[id]);
        Assert.Contains(OtherName + " killed " + PilotName, Plain(Game.Find<TMPro.TextMeshProUGUI>("KillFeedText").text));
        Assert.True(Showing("LossPanel"));
        Assert.False(Showing("VictoryPanel"));
        Assert.Equal(OtherName, Plain(UIHandler.instance.MyKiller.text));
        Assert.Equal("2nd", UIHandler.instance.MyRankLoss.text);
        Assert.True(other.Got("E:") && other.Received.First(m => m.StartsWith("E:")).EndsWith(";True"), "the survivor got no victory; server log:\n" + server.Log);
    }

    [Fact]
    public void SurvivorWhoKillsTheOtherGetsTheVictory()
    {
        JoinAndBegin();
        Vector2 shooter = Controller.AllSpaceGameObjects[Controller.PlayerShipID].GetPosition();
        Assert.Equal(0f, Controller.AllSpaceGameObjects[Controller.PlayerShipID].GetRotation(), 1f);
        other.Fly(shooter + new Vector2(0f, 80f), 180f, Vector2.zero);

        // The player holds fire: the ship points up, at the other ship.
        Host.SetKey(KeyCode.Space, true);
        RunUntil(() => Showing("VictoryPanel"), 12f);
        Host.SetKey(KeyCode.Space, false);
        Host.Run(0.2f, true);
        RunUntil(() => other.Got("E:"), 5f);

        Assert.True(Showing("VictoryPanel"), "no victory; server log:\n" + server.Log);
        Assert.Null(Controller.AllSpaceGameObjects[other.ShipId]);
        Assert.Equal("1", UIHandler.instance.WinPlayerKills.text);
        Assert.Matches(@"^0:\d\d$", UIHandler.instance.WinStatsTimeText.text); // the match time the server's end message gives
        Assert.True(Controller.myPlayerAlive);
        Assert.False(Showing("LossPanel"));
        Assert.True(other.Got("E:") && other.Received.First(m => m.StartsWith("E:")).EndsWith(";False"));
    }
}
