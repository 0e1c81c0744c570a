// Stand-in for the game's server (FinalPilot's game server build, which is not part of this project): a plain WebSocket
// server on 127.0.0.1 that speaks the client's protocol (text deflated with the project's Compression, commands as the
// project's ObjectControlCommand JSON) so a client can join and play a match. It does only what the client needs: ship ids
// on READY, names, countdown, begin, movement relay, a plain shot hit test, damage, destruction and kills, crystals,
// buffs, asteroids, one freighter, a fixed red and safe zone, the SyncClients state every 0.1 s, victory, ping, leaving.
// Run: dotnet run --project stubs/GameServer -- 8888   (listens on ws://127.0.0.1:8888/)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts;
using UnityEngine;

public static class GameServer
{
    private class Client
    {
        public int Number;
        public WebSocket Socket;
        public Task SendChain = Task.CompletedTask;
        public bool InMatch;
        public int ShipId = -1;
    }

    private class ShipState
    {
        public int Id;
        public Client Owner;
        public Vector2 Position;
        public float Angle;
        public Vector2 Velocity;
        public float Health;
        public float Shield;
        public int Energy;
        public bool Thruster;
        public float NextFire;
    }

    private const float ShipHitRadius = 10f;
    private const float AsteroidHitRadius = 20f;
    private const float FreighterHitRadius = 40f;
    private const float PickupRadius = 15f;
    private const float SyncInterval = 0.1f;

    private static readonly ConcurrentQueue<(Client client, byte[] data)> Inbox = new ConcurrentQueue<(Client, byte[])>();
    private static readonly List<Client> Clients = new List<Client>();
    private static readonly Stopwatch Clock = Stopwatch.StartNew();
    private static readonly System.Random Dice = new System.Random();
    private static int clientCount;

    // The current match.
    private static string[] names;
    private static Dictionary<int, ShipState> ships;
    private static ObjectControlCommand.PlayerStatsClass stats;
    private static Dictionary<int, ObjectControlCommand.SpaceObjedctStatusClass> asteroids;
    private static Dictionary<int, Vector2> crystals;
    private static ObjectControlCommand.BuffStatusClass[] buffs;
    private static ShipState freighter;
    private static bool countingDown;
    private static bool running;
    private static float countdownEnd;
    private static float startTime;
    private static float nextSync;
    private static int seed;
    private static int sequence;

    private static float Now
    {
        get { return (float)Clock.Elapsed.TotalSeconds; }
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8888;
        GameParameters.UpdateConstants();
        ResetMatch();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Log($"Game server stand-in listening on ws://127.0.0.1:{port}/ (ships 0-{GameParameters.MaxShips - 1})");
        Task.Run(() => AcceptLoop(listener));

        float lastTick = Now;
        while (true)
        {
            float now = Now;
            Tick(now - lastTick);
            lastTick = now;
            Thread.Sleep(10);
        }
    }

    private static void Log(string text)
    {
        Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {text}");
    }

    #region Sockets

    private static async Task AcceptLoop(HttpListener listener)
    {
        while (true)
        {
            HttpListenerContext context = await listener.GetContextAsync();
            if (!context.Request.IsWebSocketRequest)
            {
                context.Response.StatusCode = 400;
                context.Response.Close();
                continue;
            }
            try
            {
                HttpListenerWebSocketContext webSocketContext = await context.AcceptWebSocketAsync(null);
                Client client = new Client() { Number = Interlocked.Increment(ref clientCount), Socket = webSocketContext.WebSocket };
                Inbox.Enqueue((client, new byte[0]));
                _ = Task.Run(() => ReceiveLoop(client));
            }
            catch (Exception ex)
            {
                Log($"WebSocket handshake failed: {ex.Message}");
            }
        }
    }

    private static async Task ReceiveLoop(Client client)
    {
        byte[] chunk = new byte[16384];
        MemoryStream message = new MemoryStream();
        try
        {
            while (client.Socket.State == WebSocketState.Open)
            {
                WebSocketReceiveResult result = await client.Socket.ReceiveAsync(new ArraySegment<byte>(chunk), CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    break;
                }
                message.Write(chunk, 0, result.Count);
                if (result.EndOfMessage && message.Length > 0)
                {
                    Inbox.Enqueue((client, message.ToArray()));
                    message.SetLength(0);
                }
            }
        }
        catch (Exception ex)
        {
            Log($"client {client.Number} receive failed: {ex.Message}");
        }
        Inbox.Enqueue((client, null));
    }

    private static void Send(Client client, string text)
    {
        byte[] data = Compression.CompressToByte(Encoding.UTF8.GetBytes(text));
        WebSocket socket = client.Socket;
        client.SendChain = client.SendChain.ContinueWith(previous => socket.State == WebSocketState.Open
            ? socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, CancellationToken.None)
            : Task.CompletedTask).Unwrap();
    }

    private static void SendOcc(Client client, ObjectControlCommand occ)
    {
        Send(client, "S:" + occ.Serialize());
    }

    // Sends to every client in the match.
    private static void Broadcast(string text, Client except = null)
    {
        foreach (Client client in Clients.Where(c => c.InMatch && c != except))
        {
            Send(client, text);
        }
    }

    private static void BroadcastOcc(ObjectControlCommand occ, Client except = null)
    {
        Broadcast("S:" + occ.Serialize(), except);
    }

    private static void Close(Client client)
    {
        WebSocket socket = client.Socket;
        client.SendChain = client.SendChain.ContinueWith(previous => socket.State == WebSocketState.CloseReceived || socket.State == WebSocketState.Open
            ? socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None)
            : Task.CompletedTask).Unwrap();
    }

    #endregion

    #region Messages

    private static void Tick(float deltaTime)
    {
        while (Inbox.TryDequeue(out (Client client, byte[] data) item))
        {
            Handle(item.client, item.data);
        }
        foreach (ShipState ship in ships.Values)
        {
            ship.Position = new Vector2(ship.Position.x + ship.Velocity.x * deltaTime, ship.Position.y + ship.Velocity.y * deltaTime);
        }
        if (countingDown && Now >= countdownEnd)
        {
            Begin();
        }
        if (running)
        {
            PickUp();
        }
        if ((countingDown || running) && Now >= nextSync)
        {
            SendSync();
        }
    }

    private static void Handle(Client client, byte[] data)
    {
        if (data == null)
        {
            Log($"client {client.Number} connection closed");
            Leave(client);
            Clients.Remove(client);
            Close(client);
            return;
        }
        if (data.Length == 0)
        {
            Clients.Add(client);
            Log($"client {client.Number} connected");
            return;
        }
        if (data.SequenceEqual(GameController.EndMessage))
        {
            Log($"client {client.Number} sent the end message: stopping the current match");
            StopMatch();
            return;
        }
        string text = Compression.DecompressToString(data, data.Length);
        if (string.IsNullOrEmpty(text))
        {
            Log($"client {client.Number} sent an unreadable message of {data.Length} bytes");
            return;
        }
        int colon = text.IndexOf(':');
        string kind = colon < 0 ? text : text.Substring(0, colon);
        string body = colon < 0 ? string.Empty : text.Substring(colon + 1);
        switch (kind)
        {
            case "CONNECT":
                Log($"client {client.Number} CONNECT");
                break;
            case "READY":
                Ready(client, body);
                break;
            case "PING":
                int end = body.IndexOf(':');
                Send(client, "P:" + (end < 0 ? body + ":" : body.Substring(0, end + 1)));
                break;
            case "INPUT":
                Input(client, ObjectControlCommand.CreateFromSerial(body));
                break;
            case "END":
            case "DISCONNECT":
                Log($"client {client.Number} {kind}");
                Leave(client);
                break;
            default:
                Log($"client {client.Number} sent an unknown message: {text}");
                break;
        }
    }

    private static void Ready(Client client, string body)
    {
        int split = body.LastIndexOf(';');
        string name = split < 0 ? body : body.Substring(0, split);
        string playFabId = split < 0 ? string.Empty : body.Substring(split + 1);
        if (client.InMatch)
        {
            Log($"client {client.Number} READY again: already ship {client.ShipId}");
            return;
        }
        int id = Array.IndexOf(names, null);
        if (running || id < 0)
        {
            Log($"client {client.Number} READY '{name}' rejected: " + (running ? "a match is running" : "all ships taken"));
            Send(client, "R:");
            return;
        }

        names[id] = name;
        client.InMatch = true;
        client.ShipId = id;
        float angle = id * MathF.PI * 2f / GameParameters.MaxShips;
        Vector2 spot = new Vector2(MathF.Cos(angle) * GameParameters.ShipSpawnRadius, MathF.Sin(angle) * GameParameters.ShipSpawnRadius);
        ships[id] = new ShipState()
        {
            Id = id, Owner = client, Position = spot, Angle = 0f, Velocity = new Vector2(0f, 0f),
            Health = GameParameters.MaxHealth, Shield = GameParameters.MaxShield, Energy = GameParameters.MaxEnergy
        };
        Log($"client {client.Number} READY '{name}' ({playFabId}): ship {id} at ({spot.x:0.#}, {spot.y:0.#})");
        SendOcc(client, new ObjectControlCommand(id, spot.x, spot.y, seed));
        SendOcc(client, new ObjectControlCommand(id, ObjectControlCommand.eCommand.SetPlayerShipNumber));
        Broadcast("N:" + NameSet());
        if (!countingDown)
        {
            countingDown = true;
            countdownEnd = Now + GameParameters.TimeToGameFastStart;
            Log($"countdown: the match begins in {GameParameters.TimeToGameFastStart} s");
            Broadcast("T:TIMESET " + GameParameters.TimeToGameFastStart);
        }
        else
        {
            Send(client, "T:TIMESET " + (countdownEnd - Now).ToString("0.##"));
        }
    }

    // The game's server names every ship slot (its AI pilots fly the free ones) and the client ranks all of them in its
    // top three: a free slot gets a pilot name of its own.
    private static string NameSet()
    {
        return string.Join(";", Enumerable.Range(0, names.Length).Select(i => $"{i}={names[i] ?? $"Pilot{i} (ShipShuttle,White,,ThrusterPulseBlue,IonColorWhite,False)"}"));
    }

    private static void Input(Client client, ObjectControlCommand occ)
    {
        ships.TryGetValue(client.ShipId, out ShipState ship);
        switch (occ.Command)
        {
            case ObjectControlCommand.eCommand.PerformMovement:
                if (ship != null && occ.SpaceObjectId == ship.Id)
                {
                    Move(client, ship, occ);
                }
                break;
            case ObjectControlCommand.eCommand.ReportDamage:
                if (ship != null && occ.SpaceObjectId == ship.Id && running)
                {
                    Log($"ship {ship.Id} reports {occ.Damage} collision damage");
                    Damage(ship, occ.Damage, SpaceObject.KillerCollision, ObjectControlCommand.eCommand.DestroyCollision);
                }
                break;
            case ObjectControlCommand.eCommand.ForceGameStart:
                Log($"client {client.Number} ForceGameStart");
                if (countingDown)
                {
                    Begin();
                }
                break;
            case ObjectControlCommand.eCommand.StopCurrentGame:
                Log($"client {client.Number} StopCurrentGame");
                StopMatch();
                break;
            case ObjectControlCommand.eCommand.KeepAlive:
                break;
            default:
                Log($"client {client.Number} sent {occ.Command} for {occ.SpaceObjectId} (only logged)");
                break;
        }
    }

    private static void Move(Client client, ShipState ship, ObjectControlCommand occ)
    {
        ObjectControlCommand.AllShipsPositionsClass position = occ.CurrentPostion;
        if (position != null && position.ValidEntry)
        {
            ship.Position = position.Position;
            ship.Angle = position.Angle;
            ship.Velocity = position.Velocity;
            ship.Energy = position.Energy;
            ship.Thruster = position.ThrusterActive;
        }
        BroadcastOcc(occ, client);
        if (occ.FireInput && running && ship.Energy > 0 && Now >= ship.NextFire)
        {
            ship.NextFire = Now + GameParameters.SecondsBetweenValidFire;
            Shoot(ship);
        }
    }

    #endregion

    #region Match

    private static void ResetMatch()
    {
        names = new string[GameParameters.MaxShips];
        ships = new Dictionary<int, ShipState>();
        stats = new ObjectControlCommand.PlayerStatsClass();
        asteroids = new Dictionary<int, ObjectControlCommand.SpaceObjedctStatusClass>();
        crystals = new Dictionary<int, Vector2>();
        buffs = new ObjectControlCommand.BuffStatusClass[GameParameters.MaxBuffs];
        for (int i = 0; i < buffs.Length; i++)
        {
            buffs[i] = new ObjectControlCommand.BuffStatusClass((Buff.BuffType)i, new Vector2(0f, 0f), -1);
        }
        freighter = null;
        countingDown = false;
        running = false;
        seed = Dice.Next();
        sequence = 0;
    }

    private static Vector2 OnRing(float radius, float degrees)
    {
        float angle = degrees * MathF.PI / 180f;
        return new Vector2(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius);
    }

    private static void Begin()
    {
        countingDown = false;
        running = true;
        startTime = Now;
        for (int i = 0; i < 12; i++)
        {
            int id = GameParameters.AsteroidStartIndex + i;
            asteroids[id] = new ObjectControlCommand.SpaceObjedctStatusClass(id, OnRing(1300f, 30f * i + 15f), new Vector2(1f, 1f), 0f,
                new Vector2(0f, 0f), GameParameters.AsteroidHealthBySize[(int)SpaceObject.AsteroidType.AsteroidXL],
                ObjectControlCommand.SpaceObjedctStatusClass.AsteroidState.Active, SpaceObject.AsteroidType.AsteroidXL, -1);
        }
        for (int i = 0; i < 8; i++)
        {
            crystals[GameParameters.HealthCrystalStartIndex + i] = OnRing(1450f, 45f * i + 20f);
        }
        for (int i = 0; i < buffs.Length; i++)
        {
            buffs[i] = new ObjectControlCommand.BuffStatusClass((Buff.BuffType)i, OnRing(1600f, 40f * i + 20f), -2);
        }
        freighter = new ShipState()
        {
            Id = GameParameters.FreighterStartIndex, Position = new Vector2(0f, 0f), Velocity = new Vector2(0f, 0f), Health = GameParameters.FreighterHealth
        };
        Log($"match begins with ships {string.Join(", ", ships.Keys)}: {asteroids.Count} asteroids, {crystals.Count} crystals, {buffs.Length} buffs, freighter {freighter.Id}");
        Broadcast("B:" + NameSet());
        SendSync();
    }

    private static void SendSync()
    {
        Dictionary<int, ObjectControlCommand.AllShipsPositionsClass> positions = new Dictionary<int, ObjectControlCommand.AllShipsPositionsClass>();
        int[] active = new int[GameParameters.MaxShips];
        foreach (ShipState ship in ships.Values)
        {
            positions[ship.Id] = new ObjectControlCommand.AllShipsPositionsClass(ship.Position, ship.Health, ship.Energy, ship.Shield, ship.Angle,
                ship.Velocity, ship.Thruster);
            active[ship.Id] = 1;
        }
        if (freighter != null)
        {
            positions[freighter.Id] = new ObjectControlCommand.AllShipsPositionsClass(freighter.Position, freighter.Health, 0, 0f, 0f,
                freighter.Velocity, false);
        }
        float redZone = MathF.Sqrt(GameParameters.MapSizeX * GameParameters.MapSizeX + GameParameters.MapSizeY * GameParameters.MapSizeY);
        float safeZone = Math.Max(GameParameters.MapSizeX, GameParameters.MapSizeY) / 2f;
        ObjectControlCommand.RedZoneInfoClass zones = new ObjectControlCommand.RedZoneInfoClass()
        {
            RedZonePosition = new Vector2(0f, 0f), RedZoneScale = new Vector2(redZone, redZone),
            SafeZonePosition = new Vector2(0f, 0f), SafeZoneScale = new Vector2(safeZone, safeZone)
        };
        ObjectControlCommand occ = new ObjectControlCommand(positions, active, running ? asteroids : null, sequence++, stats,
            crystals.ToDictionary(c => c.Key, c => new ObjectControlCommand.CrystalStatusClass(c.Value)), buffs, zones);
        BroadcastOcc(occ);
        nextSync = Now + SyncInterval;
    }

    // The plain hit test: the nearest ship, asteroid or freighter ahead of the shooter within bullet range.
    private static void Shoot(ShipState shooter)
    {
        float angle = shooter.Angle * MathF.PI / 180f;
        float upX = -MathF.Sin(angle);
        float upY = MathF.Cos(angle);
        float range = GameParameters.ShipBulletSpeed * GameParameters.ShipBulletLifeSpan;
        float nearest = float.MaxValue;
        int target = -1;

        void Consider(int id, Vector2 position, float radius)
        {
            float dx = position.x - shooter.Position.x;
            float dy = position.y - shooter.Position.y;
            float along = dx * upX + dy * upY;
            float across = Math.Abs(dx * upY - dy * upX);
            if (along > 0f && along <= range && across <= radius && along < nearest)
            {
                nearest = along;
                target = id;
            }
        }

        foreach (ShipState ship in ships.Values.Where(s => s != shooter))
        {
            Consider(ship.Id, ship.Position, ShipHitRadius);
        }
        foreach (ObjectControlCommand.SpaceObjedctStatusClass asteroid in asteroids.Values)
        {
            Consider(asteroid.SpaceObjectId, asteroid.Position, AsteroidHitRadius);
        }
        if (freighter != null)
        {
            Consider(freighter.Id, freighter.Position, FreighterHitRadius);
        }

        int damage = GameParameters.ShipBulletDamage;
        if (ships.TryGetValue(target, out ShipState victim))
        {
            Log($"ship {shooter.Id} hits ship {target}");
            Damage(victim, damage, shooter.Id, ObjectControlCommand.eCommand.Destroy);
        }
        else if (asteroids.TryGetValue(target, out ObjectControlCommand.SpaceObjedctStatusClass asteroid))
        {
            asteroid.Health -= damage;
            Log($"ship {shooter.Id} hits asteroid {target}: health {asteroid.Health}");
            if (asteroid.Health <= 0f)
            {
                asteroids.Remove(target);
                Log($"asteroid {target} destroyed by ship {shooter.Id}");
                Broadcast($"AsteroidsDead:{target};");
            }
        }
        else if (freighter != null && target == freighter.Id)
        {
            freighter.Health -= damage;
            Log($"ship {shooter.Id} hits freighter {target}: health {freighter.Health}");
            if (freighter.Health <= 0f)
            {
                freighter = null;
                Log($"freighter {target} destroyed by ship {shooter.Id}");
                BroadcastOcc(new ObjectControlCommand(target, ObjectControlCommand.eCommand.Destroy, shooter.Id));
            }
        }
    }

    // Shield first, then health; at zero the ship is destroyed for everyone.
    private static void Damage(ShipState ship, float damage, int killer, ObjectControlCommand.eCommand destroyCommand)
    {
        float onShield = Math.Min(ship.Shield, damage);
        ship.Shield -= onShield;
        ship.Health = Math.Max(0f, ship.Health - (damage - onShield));
        Log($"ship {ship.Id} takes {damage}: shield {ship.Shield}, health {ship.Health}");
        if (ship.Health > 0f)
        {
            return;
        }
        if (killer >= 0 && killer < GameParameters.MaxShips)
        {
            stats.PlayerKillsById[killer]++;
        }
        SendSync(); // the kill count reaches the clients before the Destroy that shows it
        RemoveShip(ship, killer, destroyCommand);
        Log($"ship {ship.Id} '{names[ship.Id]}' destroyed by {killer} ({destroyCommand}); kills of {killer}: " +
            (killer >= 0 ? stats.PlayerKillsById[killer].ToString() : "-"));
        CheckForWinner();
    }

    private static void RemoveShip(ShipState ship, int killer, ObjectControlCommand.eCommand destroyCommand)
    {
        ships.Remove(ship.Id);
        ship.Owner.ShipId = -1;
        foreach (ObjectControlCommand.BuffStatusClass buff in buffs.Where(b => b.carrierSpaceObjectId == ship.Id))
        {
            buff.carrierSpaceObjectId = -2;
            buff.position = ship.Position;
        }
        BroadcastOcc(new ObjectControlCommand(ship.Id, destroyCommand, killer));
    }

    private static void PickUp()
    {
        foreach (ShipState ship in ships.Values)
        {
            foreach (KeyValuePair<int, Vector2> crystal in crystals.Where(c => Near(ship.Position, c.Value)).ToList())
            {
                crystals.Remove(crystal.Key);
                ship.Health = Math.Min(GameParameters.MaxHealth, ship.Health + GameParameters.HealthCrystalValue);
                Log($"ship {ship.Id} picks up crystal {crystal.Key}: health {ship.Health}");
            }
            if (buffs.Any(b => b.carrierSpaceObjectId == ship.Id))
            {
                continue;
            }
            ObjectControlCommand.BuffStatusClass buff = buffs.FirstOrDefault(b => b.carrierSpaceObjectId == -2 && Near(ship.Position, b.position));
            if (buff != null)
            {
                buff.carrierSpaceObjectId = ship.Id;
                Log($"ship {ship.Id} picks up buff {buff.buffType}");
            }
        }
    }

    private static bool Near(Vector2 a, Vector2 b)
    {
        float dx = a.x - b.x;
        float dy = a.y - b.y;
        return dx * dx + dy * dy <= PickupRadius * PickupRadius;
    }

    private static void CheckForWinner()
    {
        if (!running || ships.Count > 1)
        {
            return;
        }
        if (ships.Count == 1)
        {
            ShipState winner = ships.Values.First();
            Log($"ship {winner.Id} '{names[winner.Id]}' wins");
            foreach (Client client in Clients.Where(c => c.InMatch))
            {
                Send(client, $"E:{startTime:0.###};{Now:0.###};{client == winner.Owner}");
            }
        }
        EndMatch();
    }

    private static void Leave(Client client)
    {
        if (!client.InMatch)
        {
            return;
        }
        client.InMatch = false;
        if (ships.TryGetValue(client.ShipId, out ShipState ship))
        {
            Log($"ship {ship.Id} '{names[ship.Id]}' lost: its client {client.Number} left");
            RemoveShip(ship, SpaceObject.KillerCollision, ObjectControlCommand.eCommand.Destroy);
            CheckForWinner();
        }
        if ((countingDown || running) && !Clients.Any(c => c.InMatch))
        {
            Log("no players left in the match");
            EndMatch();
        }
    }

    private static void StopMatch()
    {
        Broadcast("D:");
        EndMatch();
    }

    private static void EndMatch()
    {
        Log("match over: waiting for players");
        foreach (Client client in Clients)
        {
            client.InMatch = false;
            client.ShipId = -1;
        }
        ResetMatch();
    }

    #endregion
}
