/*
 * Covers the wave system on BlockCity. It checks spawn timing and spawn distance, chasing,
 * sub-waves started by kills, enemy pooling and registration, spawn-point selection and
 * chain-multiplied kill scores. The Enemies helper lists every Enemy object Unity currently finds.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WaveTests : World
{
    static Enemy[] Enemies() { return Object.FindObjectsOfType(typeof(Enemy)).Cast<Enemy>().ToArray(); }

    [Fact]
    public void TheLevelsWaveDataSpawnsAwayFromThePlayerEnemiesChaseAndKillsBringTheNextSubWave()
    {
        Player player = Play();
        WaveController waves = Find<WaveController>();
        Assert.Equal(2, waves.WaveData.Waves.Count);
        // Nothing spawns in the first 100 steps (2 s). By step 160 the first sub-wave of three
        // Enemy1 is out, each more than 8 units from the player.
        Step("100");
        Assert.Empty(Enemies());
        Step("60");
        Enemy[] first = Enemies();
        Assert.Equal(3, first.Length);
        Assert.All(first, e => Assert.IsType<Enemy1>(e));
        Assert.All(first, e => Assert.True(Vector3.Distance(e.transform.position, player.transform.position) > 8));
        Assert.True(Drew("wav_indicator"));
        float before = Vector3.Distance(first[0].transform.position, player.transform.position);
        Step("50");
        // Within 50 steps (1 s) the first enemy has closed at least one unit on the player.
        Assert.True(Vector3.Distance(first[0].transform.position, player.transform.position) < before - 1);

        first[0].TakeDamage(player, 100);
        Step("100");
        // After one kill two Enemy1 remain and nothing new has come.
        Assert.Equal(2, Enemies().Length);
        first[1].TakeDamage(player, 100);
        Step("100");
        // The second kill brings the next sub-wave of two Enemy2.
        Assert.Equal(2, Enemies().Count(e => e is Enemy2));

        foreach (Enemy e in Enemies()) e.TakeDamage(player, 100);
        Step("250");
        // Clearing everything leads, within 250 steps, to four enemies of the next wave.
        Assert.Equal(4, Enemies().Length);
    }

    [Fact]
    public void DeathsWhileASubWaveIsOnItsWayStartNoOtherAndTheWaveWaitsForIt()
    {
        Player player = Play();
        // Appends to the first wave a sub-wave of one Enemy3 that starts after a 1 s delay once
        // half its predecessor is killed.
        var last = new SubWave { Delay = 1, PercentageKilled = 50, Enemies = new System.Collections.Generic.List<EnemyData> { new EnemyData { Type = EnemyType.Enemy3, Number = 1 } } };
        Find<WaveController>().WaveData.Waves[0].SubWaves.Add(last);
        Step("160");
        Enemy[] first = Enemies();
        first[0].TakeDamage(player, 100);
        first[1].TakeDamage(player, 100);
        Step("1");
        // The third kill comes one step after the kill that started the Enemy2 sub-wave, while
        // that sub-wave is still on its way.
        first[2].TakeDamage(player, 100);
        Step("100");
        Enemy[] second = Enemies();
        Assert.Equal(2, second.Count(e => e is Enemy2));
        // Exactly two Enemy2 and nothing else appear, so the extra kill started no further
        // sub-wave.
        Assert.Equal(2, second.Length);

        second[0].TakeDamage(player, 100);
        Step("1");
        second[1].TakeDamage(player, 100);
        Step("300");
        // After the two Enemy2 die the appended sub-wave still arrives as a single Enemy3, so the
        // wave waited for it.
        Assert.IsType<Enemy3>(Assert.Single(Enemies()));
    }

    [Fact]
    public void APooledEnemyIsRegisteredWhileSpawnedAndReusedAfterDespawn()
    {
        Play();
        Enemy enemy = EnemyAt(new Vector3(5, 0, 5));
        var registered = Field<System.Collections.Generic.List<Enemy>>(EnemyController.Instance, "enemies");
        Assert.Contains(enemy, registered);
        // Despawning through the pool removes the enemy from EnemyController's private enemies
        // list and deactivates it.
        PoolManager.Pools["Enemies"].Despawn(enemy.transform);
        Assert.DoesNotContain(enemy, registered);
        Assert.False(enemy.gameObject.activeSelf);
        Enemy again = EnemyAt(new Vector3(-5, 0, 5));
        Assert.Same(enemy, again);
        Assert.Contains(again, registered);
        // The next spawn hands back the same instance, registered again and reset to the Enemy2
        // start of 20 hitpoints.
        Assert.Equal(20, Field<int>(again, "currentHitPoints"));
    }

    [Fact]
    public void SpawnPointsNearThePlayerAreNotPickedAndALevelChangeLeavesNone()
    {
        Play();
        Assert.Equal(4, SpawnpointController.Instance.GetSpawnpointsAwayFromPlayer(Vector3.zero).Count);
        // Asked from (15,0,15), one of the four points is close enough to be left out.
        Assert.Equal(3, SpawnpointController.Instance.GetSpawnpointsAwayFromPlayer(new Vector3(15, 0, 15)).Count);
        Application.LoadLevel("BlockSubway");
        // After BlockSubway loads, four points are found from the origin again, so none of the
        // previous level's points remain.
        Step("1");
        Assert.Equal(4, SpawnpointController.Instance.GetSpawnpointsAwayFromPlayer(Vector3.zero).Count);
    }

    [Fact]
    public void AKillAddsPointsTimesTheChainMultiplierWithFloatingNumbers()
    {
        Player player = Play();
        for (int i = 0; i < 4; i++)
        {
            EnemyAt(new Vector3(5, 0, 5 + i), EnemyType.Enemy1).TakeDamage(player, 100);
            Step("5");
        }
        // Kills 5 steps apart score 100, 100, 200 and 300. The second kill still pays 100, the
        // third pays 200 (drawn "+100 x2") and the fourth 300 (drawn "+100 x3"). The "-100" is the
        // damage number.
        Assert.Equal(100 + 100 + 200 + 300, player.Score);
        Assert.True(Drew("+100") && Drew("+100 x2") && Drew("+100 x3") && Drew("-100"));
        Step("70");
        Assert.True(Drew("-100"));
        // About 3 s after the kills, the "+100 x3" score number is still shown while the "-100"
        // damage number has faded.
        Step("80");
        Assert.True(Drew("+100 x3"));
        Assert.False(Drew("-100"));
        EnemyAt(new Vector3(5, 0, 5), EnemyType.Enemy1).TakeDamage(player, 100);
        // After that wait the chain is broken, so a fifth kill adds a plain 100 to reach 800.
        Assert.Equal(800, player.Score);
    }
}
