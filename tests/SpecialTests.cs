/*
 * Checks the upgrades that Buy applies directly from the van's item commands, skipping the van
 * screen. Timed specials change a PlayerControls multiplier or spawn a helper object, and they
 * undo themselves once their specialTime runs out. Buy can shorten that time so a test fits in a
 * few hundred steps.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SpecialTests : World
{
    Player player;

    /// <summary>
    /// Finds the van item by name, reads its instanceUpgrade object by reflection and takes its T
    /// component. A positive seconds value overwrites the public specialTime field before
    /// ApplySpecial runs, and the call must succeed.
    /// </summary>
    T Buy<T>(string item, float seconds = 0) where T : AdvancedSpecial
    {
        IUpgradeCommand command = Find<UpgradeVan>().FindChildWithName(item).GetComponent<IUpgradeCommand>();
        T special = Field<GameObject>(command, "instanceUpgrade").GetComponent<T>();
        if (seconds > 0) typeof(T).GetField("specialTime").SetValue(special, seconds);
        // The score is 0 here, so ApplySpecial succeeding shows it does not require the price to
        // be covered.
        Assert.True(command.ApplySpecial(player));
        return special;
    }

    [Fact]
    public void DamageDoublesForItsTimeWithAnIconThatBlinksNearTheEndThenUndoes()
    {
        player = Play();
        PlayerControls controls = player.GetComponent<PlayerControls>();
        DamageSpecial damage = Buy<DamageSpecial>("Character_Ability_03", 3);
        Assert.Equal(2f, controls.dmgMultiplier);
        Assert.Equal(20000, damage.GetPrice(player));
        Step("1");
        Assert.True(Drew("icon_Damage"));

        // The sample spans steps 51 to 91, about 1.0–1.8 s into the 3 s special. A shown count
        // between 10 and 30 out of 40 means the icon blinks rather than staying lit or dark.
        Step("50");
        int shown = 0;
        for (int i = 0; i < 40; i++)
        {
            Step("1");
            if (Drew("icon_Damage")) shown++;
        }
        Assert.InRange(shown, 10, 30);
        // At 161 steps (3.2 s) the special has expired: the multiplier is back to 1 and the icon
        // and the "Damage" entry are gone.
        Step("70");
        Assert.Equal(1f, controls.dmgMultiplier);
        Assert.False(Drew("icon_Damage"));
        Assert.False(player.HasSpecial("Damage"));
    }

    [Fact]
    public void MovementDoublesTheSpeedForItsTime()
    {
        player = Play();
        Buy<MovementSpecial>("Character_Ability_01", 1);
        Assert.Equal(2f, player.GetComponent<PlayerControls>().speedMultiplier);
        // A second purchase while Movement is still active is refused.
        Assert.False(Find<UpgradeVan>().FindChildWithName("Character_Ability_01").GetComponent<IUpgradeCommand>().ApplySpecial(player));
        Step("60");
        Assert.Equal(1f, player.GetComponent<PlayerControls>().speedMultiplier);
    }

    [Fact]
    public void HealthAddsALifeBlockUpToFour()
    {
        player = Play();
        player.currentHitpoints = 2;
        Buy<HealthSpecial>("Character_Ability_02");
        Assert.Equal(3, player.CurrentHitpoints);
        Assert.Equal(4, player.MaxHitpoints);
        Step("1");
        Assert.False(player.HasSpecial("Health"));
        // Counts 24-wide untextured rects drawn, which equal the 3 current hitpoints.
        Assert.Equal(3, Engine.drawn.Count(d => d.texture == "" && d.rect.width == 24));
    }

    [Fact]
    public void TheLightShieldFollowsThePlayerAndHurtsOneEnemyPerInterval()
    {
        player = Play();
        Buy<LightShieldSpecial>("Special_Ability_04", 2);
        Enemy enemy = EnemyAt(new Vector3(1.5f, 0, 0), EnemyType.Enemy4);
        // After 30 steps (0.6 s) the shield sits on the player and the adjacent Enemy4 has dropped
        // to 20 hitpoints.
        Step("30");
        LightShield shield = Find<LightShield>();
        Assert.Equal(player.transform.position, shield.transform.position);
        Assert.Equal(20, Field<int>(enemy, "currentHitPoints"));
        Assert.True(Drew("icon_LightShield"));
        // At 105 steps (2.1 s) the 2 s shield has destroyed itself.
        Step("75");
        Assert.True(shield == null);
    }

    [Fact]
    public void SearchLightsCircleAtEvenlyGrowingRadiiToTheFullRadiusAndHurtWhatTheyTouch()
    {
        player = Play();
        Buy<SearchLightSpecial>("Special_Ability_03", 2);
        float[] radii = Object.FindObjectsOfType(typeof(SearchLight)).Select(l => ((SearchLight)l).radius).OrderBy(r => r).ToArray();
        // Four lights at 2.5, 5, 7.5 and 10 are equal quarter steps out to the full radius of 10.
        Assert.Equal(new[] { 2.5f, 5f, 7.5f, 10f }, radii);
        Enemy enemy = EnemyAt(new Vector3(0, 0, 3), EnemyType.Enemy5);
        Step("60");
        // An Enemy5 starts at 50 hitpoints, so falling below 50 shows the lights hurt an enemy 3
        // units out.
        Assert.True(Field<int>(enemy, "currentHitPoints") < 50);
        Step("60");
        // After 120 steps (2.4 s) every light of the 2 s special is gone.
        Assert.Empty(Object.FindObjectsOfType(typeof(SearchLight)));
    }

    [Fact]
    public void FlashSpecialsAreOnlyRegistered()
    {
        player = Play();
        Buy<FlashDotSpecial>("Flashlight_02");
        Assert.True(player.HasSpecial("Dot Light"));
        Step("100");
        // No lasting effect is asserted, and the entry is still registered after 100 steps (2 s).
        Assert.True(player.HasSpecial("Dot Light"));
    }
}
