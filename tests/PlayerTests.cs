/*
 * Exercises the player in a live level: axis and mouse movement, scroll-wheel weapon switching,
 * being hurt and dying, high-score saving, level progression when waves are cleared, and
 * editor-only cheat keys. Tests read the player's public state and PlayerPrefs directly. Because
 * each test gets its own prefs file, a stored score comes only from the test itself.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayerTests : World
{
    [Fact]
    public void AxesWalkTheMouseTurnsAndTheHudStarts()
    {
        Player player = Play();
        Step("50 Vertical=1");
        // At 0.02 s a step, 50 steps reaching z=6 means a walking speed of 6 units per second.
        Assert.Equal(6f, player.transform.position.z, 1);
        Assert.True(Drew("0") && Drew("icon_Magnum"));

        var movement = new GameObject().AddComponent<MovementSpecial>();
        player.SetSpecial(movement);
        Step("50 Horizontal=1");
        // With MovementSpecial the same 50 steps cover 12 units, so speed doubles, and the heading
        // turns to 90° to face +x.
        Assert.Equal(12f, player.transform.position.x, 1);
        Assert.Equal(90f, player.transform.eulerAngles.y, 0);

        Step("1 mouse=0,384");
        // Moving the mouse to x=0 swings the heading away from 90° into the 200–340° band.
        Assert.InRange(player.transform.eulerAngles.y, 200f, 340f);

        Assert.False(Drew("Find the police truck to upgrade your weapon.\nLook for the blue lights!"));
        // The hint is absent at about 2 s and drawn after 550 more steps, about 11 s later.
        Step("550");
        Assert.True(Drew("Find the police truck to upgrade your weapon.\nLook for the blue lights!"));
    }

    [Fact]
    public void TheScrollWheelStepsThroughTheCollectedGunsWrappingRound()
    {
        Player player = Play();
        WeaponsSelector selector = player.GetWeaponSelector();
        var guns = player.GetComponentsInChildren(typeof(WeaponType), true).Cast<WeaponType>().ToArray();
        selector.AddWeapon(guns.First(g => g is MachineGun));
        selector.AddWeapon(guns.First(g => g is Shotgun));

        // Each AddWeapon selects the added gun, leaving Shotgun chosen. The order is Magnum,
        // MachineGun, Shotgun, so +1 wraps from Shotgun to Magnum, and -1 steps back through
        // Shotgun to MachineGun.
        Step("1 Mouse_ScrollWheel=1");
        Assert.IsType<Magnum>(selector.GetSelectedWeapon());
        Step("1 Mouse_ScrollWheel=-1");
        Assert.IsType<Shotgun>(selector.GetSelectedWeapon());
        Step("1 Mouse_ScrollWheel=-1");
        Assert.IsType<MachineGun>(selector.GetSelectedWeapon());
        Assert.True(Drew("icon_MachineGun"));
    }

    [Fact]
    public void EnemiesInReachHurtThenInvincibilityThenGameOverSavesTheHighScoreAndFireRestarts()
    {
        Player player = Play();
        player.AwardPoints(500);
        EnemyAt(player.transform.position + new Vector3(0, 0, 0.5f));
        Step("1");
        // One step next to the enemy takes 3 hitpoints to 2 and starts invincibility, so the next
        // 100 steps (2 s) of contact cost nothing.
        Assert.Equal(2, player.CurrentHitpoints);
        Assert.True(player.IsInvincible);
        Step("100");
        Assert.Equal(2, player.CurrentHitpoints);

        player.currentHitpoints = 1;
        // Within 60 more steps invincibility has lapsed, the enemy still in reach lands a hit and
        // the player at 1 hitpoint dies, saving the 500 points.
        Step("60");
        Assert.True(player.IsDeath());
        Assert.Equal(500, PlayerPrefs.GetInt("score"));
        Assert.True(Drew("GAME OVER") && Drew("NEW HIGHSCORE!"));

        Step("1 Fire1");
        // The extra step lets the reload finish: the old Player is destroyed and a new one starts
        // at 3 hitpoints and 0 points.
        Step("1");
        Player fresh = Find<Player>();
        Assert.True(player == null);
        Assert.Equal("BlockCity", Application.loadedLevelName);
        Assert.Equal(3, fresh.CurrentHitpoints);
        Assert.Equal(0, fresh.Score);

        // Rebuilding the world keeps Engine.prefsPath, so the saved 500 is read back from the same
        // prefs file.
        Scenes.NewWorld();
        Assert.Equal(500, PlayerPrefs.GetInt("score"));
    }

    [Fact]
    public void ALowerScoreDoesNotReplaceTheHighScore()
    {
        PlayerPrefs.SetInt("score", 900);
        Player player = Play();
        player.AwardPoints(100);
        player.currentHitpoints = 1;
        player.TakeDamage();
        Step("1");
        // A final score of 100 does not beat the stored 900, which stays saved and is shown as the
        // high score.
        Assert.Equal(900, PlayerPrefs.GetInt("score"));
        Assert.True(Drew("HIGHSCORE: 900"));
    }

    [Fact]
    public void ClearedWavesLoadTheNextLevelWithTheSamePlayerThenTheGameEnds()
    {
        Player player = Play();
        // Moving the player off the origin lets each level load prove it resets the same Player
        // object to Vector3.zero.
        player.transform.position = new Vector3(3, 0, 3);
        foreach (string level in new[] { "BlockSubway", "BlockJunkyard" })
        {
            KillEverythingWhile(() => Application.loadedLevelName != level);
            Assert.Equal(level, Application.loadedLevelName);
            Assert.True(Find<Player>() == player);
            Assert.Equal(Vector3.zero, player.transform.position);
        }
        KillEverythingWhile(() => !Drew("THE END"));
        Assert.Equal(PlayerControls.GameState.STATE_GAMEEND, player.GetComponent<PlayerControls>().currentState);
        Assert.True(player.Score > 0);
        Assert.Equal(player.Score, PlayerPrefs.GetInt("score"));
        Assert.True(Drew("NEW HIGHSCORE!"));
    }

    /// <summary>
    /// Deals 1000 damage to every enemy each step, up to 5000 steps, while the condition holds, so
    /// wave clearing runs without aiming.
    /// </summary>
    static void KillEverythingWhile(System.Func<bool> going)
    {
        for (int i = 0; i < 5000 && going(); i++)
        {
            foreach (Enemy enemy in Object.FindObjectsOfType(typeof(Enemy)))
                enemy.TakeDamage(Find<Player>(), 1000);
            Engine.Step(1);
        }
    }

    [Fact]
    public void EditorKeysLoadLevelsAndSetScoreHealthAndInvincibility()
    {
        Player player = Play();
        Step("1 F4");
        // F4 does nothing on a non-editor platform, so the score stays 0.
        Assert.Equal(0, player.Score);

        Engine.platform = RuntimePlatform.WindowsEditor;
        player.maxHitpoints = 4;
        Step("1");
        // The blank step keeps the two F4 presses apart. In the editor F4, F5 and F6 then set the
        // score to 1,000,000, reset the raised maximum of 4 back to 3 and make the player
        // invincible.
        Step("1 F4 F5 F6");
        Assert.Equal(1000000, player.Score);
        Assert.Equal(3, player.MaxHitpoints);
        Assert.True(player.IsInvincible);
        Step("1 F3");
        Assert.Equal("BlockJunkyard", Application.loadedLevelName);
        Step("1 F2");
        Assert.Equal("BlockSubway", Application.loadedLevelName);
        Step("1 F1");
        Assert.Equal("BlockCity", Application.loadedLevelName);
    }
}
