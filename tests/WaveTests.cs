/*
 * Checks the wave behaviour of the zombie script with xUnit by raising its Tick by hand and
 * reading its twenty Zombie fields by reflection. Each test gets a fresh instance whose
 * constructor sends console output into a buffer, puts the shared player at (0, 0, 10) and creates
 * a new script, so audio lines are counted per test. The tests cover spawning, repeated fight
 * orders, leaving the area, clearing a wave with its seven-second wait, and a wave with a ped
 * deleted elsewhere.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;
using Xunit;

// One class, so that the tests, which share the stand-in's one player, run one after another.
public class WaveTests
{
    readonly StringWriter output = new StringWriter();
    readonly Ped player = Game.Player.Character;
    readonly ZombiesAttack.ZombiesAttack script;

    public WaveTests()
    {
        // Audio start and stop lines are written to the console, so redirecting it lets AudioLines
        // count them.
        Console.SetOut(output);
        player.Position = new Vector3(0, 0, 10);
        script = new ZombiesAttack.ZombiesAttack();
    }

    Ped[] Wave()
    {
        return Enumerable.Range(1, 20).Select(n => (Ped)typeof(ZombiesAttack.ZombiesAttack).GetField("Zombie" + n).GetValue(script)).ToArray();
    }

    int AudioLines(string what)
    {
        // Only whole lines for this one file path count, so "playing" after two waves gives 2.
        return output.ToString().Split('\n').Count(line => line.Trim() == @"audio: " + what + @" C:\ZombieAudio\ZOMBIEAUDIO.wav");
    }

    static void AssertAt(Ped ped, float x, float y, float z)
    {
        // Compares exact floats with no tolerance, so spawn offsets must land on whole numbers.
        Assert.Equal(new[] { x, y, z }, new[] { ped.Position.X, ped.Position.Y, ped.Position.Z });
    }

    [Fact]
    public void FirstTickSpawnsTwentyHostilePedsTwoAtEachOfTenPoints()
    {
        script.RaiseTick();
        Ped[] wave = Wave();
        // Ten offsets from the player at (0, 0): ped i and ped i + 10 share point i % 10, so
        // wave[0] and wave[10] are both at (26, 0, 10).
        float[][] points = { new[] { 26f, 0 }, new[] { 23f, 0 }, new[] { 19f, 0 }, new[] { 0, 24f }, new[] { 0, 19f },
            new[] { 15f, 0 }, new[] { 11f, 0 }, new[] { 5f, 0 }, new[] { 0, 14f }, new[] { 0, 6f } };
        for (int i = 0; i < 20; i++)
        {
            AssertAt(wave[i], points[i % 10][0], points[i % 10][1], 10);
            Assert.True(Entity.Exists(wave[i]));
            Assert.Equal(-1404353274, wave[i].Model.Hash);
            Assert.Equal(Function.Call<int>(Hash.GET_HASH_KEY, "HATES_PLAYER"), wave[i].RelationshipGroup);
            Assert.Equal(400, wave[i].Health);
            Assert.False(wave[i].CanRagdoll);
            Assert.False(wave[i].CanSufferCriticalHits);
            Assert.Same(player, wave[i].Task.FightTarget);
        }
        Assert.Equal(1, AudioLines("playing"));

        // With the wave alive, a second tick spawns nothing and starts no more audio.
        script.RaiseTick();
        Assert.Equal(wave, Wave());
        Assert.Equal(1, AudioLines("playing"));
    }

    [Fact]
    public void EveryTickOfALiveWaveOrdersEachPedToFightAgain()
    {
        script.RaiseTick();
        // A spawning tick leaves two fight orders on each ped, and each later tick adds one, so
        // three ticks give 4.
        Assert.All(Wave(), ped => Assert.Equal(2, ped.Task.FightOrders));
        script.RaiseTick();
        script.RaiseTick();
        Assert.All(Wave(), ped => Assert.Equal(4, ped.Task.FightOrders));
    }

    [Fact]
    public void LeavingTheAreaEndsTheWaveAndTheNextTickSpawnsAroundTheNewPosition()
    {
        script.RaiseTick();
        Ped[] first = Wave();
        // This point still counts as inside the wave's area, so the wave is kept and no stop line
        // appears.
        player.Position = new Vector3(100, 90, 0.5f);
        script.RaiseTick();
        Assert.Equal(first, Wave());
        Assert.Equal(0, AudioLines("stopped"));

        player.Position = new Vector3(300, 0, 10);
        script.RaiseTick();
        Assert.All(first, ped => Assert.False(Entity.Exists(ped)));
        // Three orders means two from the spawning tick, one from the second tick, and none from
        // the tick that ended the wave.
        Assert.All(first, ped => Assert.Equal(3, ped.Task.FightOrders));
        Assert.Equal(1, AudioLines("stopped"));

        script.RaiseTick();
        Ped[] second = Wave();
        Assert.Empty(second.Intersect(first));
        // The new wave uses the same offsets around (300, 0, 10): second[0] takes (26, 0) and
        // second[13] takes point 3, (0, 24).
        AssertAt(second[0], 326, 0, 10);
        AssertAt(second[13], 300, 24, 10);
        Assert.Equal(2, AudioLines("playing"));
    }

    [Fact]
    public void ClearingTheWaveWaitsSevenSecondsThenDeletesItAndSpawnsAnother()
    {
        script.RaiseTick();
        Ped[] first = Wave();
        foreach (Ped ped in first)
            ped.Health = 0;
        Stopwatch clock = Stopwatch.StartNew();
        script.RaiseTick();
        // The seven-second wait happens inside the tick, so the tick itself takes at least 7000
        // ms.
        Assert.InRange(clock.ElapsedMilliseconds, 7000, 60000);
        Assert.All(first, ped => Assert.False(Entity.Exists(ped)));
        // Still two orders, so the tick that found the wave dead gave no fight order.
        Assert.All(first, ped => Assert.Equal(2, ped.Task.FightOrders));
        Assert.Equal(1, AudioLines("stopped"));

        script.RaiseTick();
        Assert.All(Wave(), ped => Assert.True(Entity.Exists(ped) && !ped.IsDead && !first.Contains(ped)));
        Assert.Equal(2, AudioLines("playing"));
    }

    [Fact]
    public void AWaveWithAPedRemovedByOtherMeansStaysUntilThePlayerLeaves()
    {
        script.RaiseTick();
        Ped[] wave = Wave();
        // With one ped deleted before the others die, the wave is not treated as cleared and stays
        // in place.
        wave[4].Delete();
        foreach (Ped ped in wave)
            ped.Health = 0;
        script.RaiseTick();
        script.RaiseTick();
        Assert.Equal(wave, Wave());
        Assert.All(wave.Where(ped => ped != wave[4]), ped => Assert.True(Entity.Exists(ped)));
        Assert.Equal(0, AudioLines("stopped"));

        player.Position = new Vector3(0, 500, 10);
        script.RaiseTick();
        Assert.All(wave, ped => Assert.False(Entity.Exists(ped)));
        Assert.Equal(1, AudioLines("stopped"));
    }
}
