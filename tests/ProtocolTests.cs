using System.Collections.Generic;
using System.Text;
using Assets.Scripts;
using UnityEngine;
using Xunit;

public class ProtocolTests
{
    [Fact]
    public void SyncCommandSurvivesDeflateAndJson()
    {
        var positions = new Dictionary<int, ObjectControlCommand.AllShipsPositionsClass>
        {
            [3] = new ObjectControlCommand.AllShipsPositionsClass(new Vector2(12.5f, -4f), 80f, 55, 20f, 90f, new Vector2(1f, 2f), true)
        };
        var asteroids = new Dictionary<int, ObjectControlCommand.SpaceObjedctStatusClass>
        {
            [40] = new ObjectControlCommand.SpaceObjedctStatusClass(40)
        };
        var stats = new ObjectControlCommand.PlayerStatsClass();
        stats.PlayerKillsById[3] = 2;
        var sent = new ObjectControlCommand(positions, new[] { 3 }, asteroids, 7, stats,
            new Dictionary<int, ObjectControlCommand.CrystalStatusClass>(), null, new ObjectControlCommand.RedZoneInfoClass());

        byte[] wire = Compression.CompressToByte(Encoding.UTF8.GetBytes(sent.Serialize()));
        ObjectControlCommand read = ObjectControlCommand.CreateFromSerial(Compression.DecompressToString(wire, wire.Length));

        Assert.Equal(ObjectControlCommand.eCommand.SyncClients, read.Command);
        Assert.Equal(7, read.SequenceNumber);
        Assert.Equal(new Vector2(12.5f, -4f), read.AllPositions[3].Position);
        Assert.Equal(55, read.AllPositions[3].Energy);
        Assert.True(read.AllPositions[3].ThrusterActive);
        Assert.Equal(2, read.PlayerStats.PlayerKillsById[3]);
        Assert.Equal(ObjectControlCommand.SpaceObjedctStatusClass.AsteroidState.Destroyed, read.AsteroidsChanges[40].State);
    }

    [Fact]
    public void PlayerDataKeepsTheNicknameThroughSerializeAndDeserialize()
    {
        PlayerData.PlayerNickame = "Nova";
        string saved = new PlayerData().Serialize();
        PlayerData.PlayerNickame = null;
        PlayerData.Deserialize(saved);
        Assert.Equal("Nova", PlayerData.PlayerNickame);
    }

    [Fact]
    public void BrokenDeflateDataReadsAsNull()
    {
        Assert.Null(Compression.DecompressToString(new byte[] { 1, 2, 3, 4, 5 }, 5));
    }
}
