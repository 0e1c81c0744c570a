using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Assets.Scripts;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The match's world on the client (issue 4): the server's messages go in through NetworkClient.RxDataMsg as they come off
// the socket (deflated text), then NetworkClient hands them to GameController.HandleOcc, SpaceObject, Ship, Buff and Asteroid.
// The Game scene runs without a server: the title lists none, so the matchmaker is still looking while a test runs.
public class WorldTests : IDisposable
{
    private const int PlayerShip = 0;

    private NetworkClient client;
    private int sequence;

    public void Dispose()
    {
        // The client the test opened is not the next test's
        NetworkClient.networkClient = null;
    }

    // The game started afresh as far as its statics go (ControlCenter starts up again and reads the title; no server
    // address left by an earlier test), with a title without game servers so that nothing ends the Game scene while a
    // test runs; then the Game scene
    internal static void StartGameScene()
    {
        string path = Path.Combine(Path.GetTempPath(), $"FinalPilotTitleWithoutServers{Environment.ProcessId}.json");
        JObject title = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "title.json")));
        title["Servers"] = new JArray();
        File.WriteAllText(path, title.ToString());
        Game.StartMenu(path);
        SceneManager.LoadScene(Scenes.GameIndex);
        Host.Run(0.1f);
    }

    private void Receive(string message)
    {
        byte[] wire = Compression.CompressToByte(Encoding.UTF8.GetBytes(message));
        client.RxDataMsg(wire, wire.Length);
    }

    private void Sync(Dictionary<int, ObjectControlCommand.SpaceObjedctStatusClass> asteroids, ObjectControlCommand.BuffStatusClass[] buffs, int seq = -1)
    {
        var positions = new Dictionary<int, ObjectControlCommand.AllShipsPositionsClass>();
        var occ = new ObjectControlCommand(positions, new[] { 1 }, asteroids, seq < 0 ? ++sequence : seq, null, null, buffs, null);
        Receive("S:" + occ.Serialize());
        Host.Run(0.1f);
    }

    // The Game scene, the network client the match opens, and what the server sends a joining player: its ship 0 at
    // (10, 20), the ship number, then the begin with every ship's name and cosmetics
    private Ship StartMatch()
    {
        StartGameScene();
        client = new NetworkClient(GameController.instance);
        Receive("S:" + new ObjectControlCommand(PlayerShip, 10f, 20f, 51).Serialize());
        Receive("S:" + new ObjectControlCommand(PlayerShip, ObjectControlCommand.eCommand.SetPlayerShipNumber).Serialize());
        Host.Run(0.1f);
        Receive("B:" + string.Join(";", Enumerable.Range(0, GameParameters.MaxShips)
            .Select(i => $"{i}=Pilot{i} (ShipShuttle,White,,ThrusterPulseBlue,IonColorWhite,False)")));
        Host.Run(0.1f);
        Ship ship = (Ship)GameController.instance.AllSpaceGameObjects[PlayerShip];
        Assert.True(GameController.instance.GameStarted && !GameController.instance.InPregame);
        return ship;
    }

    private static ObjectControlCommand.BuffStatusClass[] EnergyBuffAt(int carrier, Vector2 position)
    {
        var buffs = new ObjectControlCommand.BuffStatusClass[GameParameters.MaxBuffs];
        for (int i = 0; i < buffs.Length; i++)
        {
            buffs[i] = new ObjectControlCommand.BuffStatusClass((Buff.BuffType)i, Vector2.zero, Buff.CarrierNone);
        }
        buffs[(int)Buff.BuffType.BuffEnergyCapacity] = new ObjectControlCommand.BuffStatusClass(Buff.BuffType.BuffEnergyCapacity, position, carrier);
        return buffs;
    }

    [Fact]
    public void SyncedEnergyBuffGoesIntoSpaceThenOntoTheShipAndRaisesItsMaxEnergy()
    {
        Ship ship = StartMatch();
        SpaceObject buff = GameController.instance.AllSpaceGameObjects[GameParameters.BuffStartIndex + (int)Buff.BuffType.BuffEnergyCapacity];

        Sync(null, EnergyBuffAt(-2, new Vector2(30f, -40f)));
        Assert.True(buff.gameObject.activeSelf);
        Assert.Equal(new Vector2(30f, -40f), buff.GetPosition());
        Assert.Equal(GameParameters.MaxEnergy, ship.MaxEnergy);

        Sync(null, EnergyBuffAt(PlayerShip, Vector2.zero));
        Assert.False(buff.gameObject.activeSelf);
        Assert.Equal(Buff.BuffType.BuffEnergyCapacity, Buff.WhatBuffCarriedBySO(PlayerShip));
        Assert.Equal(GameParameters.MaxEnergy + GameParameters.BuffEnergyCapacityIncrease, ship.MaxEnergy);

        // A late sync (an older sequence number) is ignored: the ship keeps the buff
        Sync(null, EnergyBuffAt(-2, new Vector2(30f, -40f)), 1);
        Assert.False(buff.gameObject.activeSelf);
        Assert.True(Buff.IsBuffCarriedBySO(PlayerShip, Buff.BuffType.BuffEnergyCapacity));

        // The energy regenerates up to the raised maximum
        Host.Run(GameParameters.BuffEnergyCapacityIncrease * GameParameters.SecondsBetweenValidFire * GameParameters.ShipRatioOfFireRateToEnergyRegen + 1f);
        Assert.Equal(GameParameters.MaxEnergy + GameParameters.BuffEnergyCapacityIncrease, ship.GetEnergy());
    }

    [Fact]
    public void AsteroidChangesPlaceAndMoveAsteroidsAndTheDeadListRemovesThem()
    {
        StartMatch();
        int big = GameParameters.AsteroidStartIndex;
        int small = GameParameters.AsteroidStartIndex + 1;
        var state = ObjectControlCommand.SpaceObjedctStatusClass.AsteroidState.Active;

        Sync(new Dictionary<int, ObjectControlCommand.SpaceObjedctStatusClass>
        {
            [big] = new ObjectControlCommand.SpaceObjedctStatusClass(big, new Vector2(100f, 50f), new Vector2(32f, 32f), 0f, Vector2.zero, 30f, state, SpaceObject.AsteroidType.AsteroidXL),
            [small] = new ObjectControlCommand.SpaceObjedctStatusClass(small, new Vector2(-60f, 30f), new Vector2(4f, 4f), 0f, Vector2.zero, 10f, state, SpaceObject.AsteroidType.AsteroidSmall)
        }, null);
        Asteroid bigAsteroid = (Asteroid)GameController.instance.AllSpaceGameObjects[big];
        Asteroid smallAsteroid = (Asteroid)GameController.instance.AllSpaceGameObjects[small];
        Assert.True(bigAsteroid.gameObject.activeSelf && smallAsteroid.gameObject.activeSelf);
        Assert.Equal(SpaceObject.AsteroidType.AsteroidXL, bigAsteroid.asteroidType);
        Assert.Equal(SpaceObject.AsteroidType.AsteroidSmall, smallAsteroid.asteroidType);
        Assert.Equal(new Vector2(100f, 50f), bigAsteroid.GetPosition());
        Assert.Equal(new Vector2(-60f, 30f), smallAsteroid.GetPosition());

        // A change of an asteroid in the map moves it (SpaceObject.ProcessControlCommand)
        Sync(new Dictionary<int, ObjectControlCommand.SpaceObjedctStatusClass>
        {
            [big] = new ObjectControlCommand.SpaceObjedctStatusClass(big, new Vector2(120f, 55f), new Vector2(32f, 32f), 0f, Vector2.zero, 30f, state, SpaceObject.AsteroidType.AsteroidXL)
        }, null);
        Assert.Same(bigAsteroid, GameController.instance.AllSpaceGameObjects[big]);
        Assert.Equal(new Vector2(120f, 55f), bigAsteroid.GetPosition());

        // The server's dead list, as its asteroid sync writes it
        Receive($"AsteroidsDead:{big};{small};");
        Host.Run(0.1f);
        Assert.False(bigAsteroid.gameObject.activeSelf);
        Assert.False(smallAsteroid.gameObject.activeSelf);
    }

    [Fact]
    public void FiredShotFliesFromTheNoseAndExpiresAfterItsLifeSpan()
    {
        Ship ship = StartMatch();

        ship.Fire();
        ship.Fire(); // too soon after the first: no second shot
        Bullet bullet = Assert.Single(UnityEngine.Object.FindObjectsOfType<Bullet>());
        Assert.Equal(PlayerShip, bullet.MyCreatorId);
        Assert.Equal(GameParameters.MaxEnergy - 1, ship.GetEnergy());
        Assert.Equal(new Vector2(10f, 27f), bullet.GetPosition()); // the tip of the nose

        Host.Run(1f);
        Assert.Equal(10f, bullet.GetPosition().x, 2);
        Assert.InRange(bullet.GetPosition().y - 27f, GameParameters.ShipBulletSpeed * 0.95f, GameParameters.ShipBulletSpeed * 1.05f);

        Host.Run(GameParameters.ShipBulletLifeSpan - 1.2f);
        Assert.True(bullet != null);
        Host.Run(0.4f);
        Assert.True(bullet == null);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AdminKeysToggleDebugInfoFreeTheCameraZoomAndMakeACrystal()
    {
        Ship ship = StartMatch();
        PersistentData.IsPlayerAdmin = true; // as the admin group's membership sets it at log in
        Host.Run(0.1f);
        Assert.True(PersistentData.DebugInfoDisplayed);
        Program.Key("LeftAlt+BackQuote");
        Assert.False(PersistentData.DebugInfoDisplayed);

        Camera camera = Camera.main;
        float size = camera.orthographicSize;
        Scroll();
        Assert.Equal(size, camera.orthographicSize); // locked for players
        Program.Key("LeftAlt+S");
        Scroll();
        Assert.True(camera.orthographicSize < size);

        // V hides the name tags' layer from the camera, and shows it again
        int mask = camera.cullingMask;
        Program.Key("V");
        Assert.Equal(mask ^ (1 << LayerMask.NameToLayer("Nametags")), camera.cullingMask);

        // Alt+5 makes a crystal worth 10 in the first free slot, here one a synced crystal (worth 5) left when picked up
        HealthCrystal.CreateCrystal(Vector2.zero, GameParameters.HealthCrystalValue, GameParameters.HealthCrystalStartIndex);
        ((HealthCrystal)GameController.instance.AllSpaceGameObjects[GameParameters.HealthCrystalStartIndex]).DestroyCrystal();
        Program.Key("LeftAlt+Alpha5");
        SpaceObject crystal = GameController.instance.AllSpaceGameObjects[GameParameters.HealthCrystalStartIndex];
        Assert.True(crystal != null && crystal.gameObject.activeSelf);
        Assert.Equal(10f, crystal.GetHealth());
        Assert.True(Vector2.Distance(ship.GetPosition() + new Vector2(10f, 10f), crystal.GetPosition()) < 1f);
    }

    private static void Scroll()
    {
        Host.SetAxis("Mouse ScrollWheel", 1f);
        Host.Frame();
        Host.SetAxis("Mouse ScrollWheel", 0f);
    }
}
