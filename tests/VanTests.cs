/*
 * Walks into range of the upgrade van and opens it, then checks three things. The mouse lights an
 * item and Fire1 buys it only when the score covers the price. Held keys step through items at a
 * fixed rate. Closing the van, or leaving its range, returns the camera, unpauses the player and
 * waves and re-enables controls.
 */
using UnityEngine;
using Xunit;

public class VanTests : World
{
    Player player;
    UpgradeVan van;

    /// <summary>
    /// Seventy forward steps reach the van (8.4 units at 6 units per second). E opens it, and 60
    /// steps let the camera swing finish.
    /// </summary>
    void OpenVan()
    {
        player = Play();
        van = Find<UpgradeVan>();
        Step("70 Vertical=1");
        Assert.True(Drew("Press E key to open."));
        Step("1 E");
        Step("60");
    }

    void Hover(string item)
    {
        // Projects the item's world position through the main camera so the mouse lands on it in
        // screen coordinates.
        Vector3 p = Camera.main.WorldToScreenPoint(van.FindChildWithName(item).transform.position);
        Step(string.Format("1 mouse={0},{1}", p.x, p.y));
    }

    [Fact]
    public void ActionOpensTheVanTheMousePicksAndFireBuysWhatTheScorePays()
    {
        OpenVan();
        Assert.False(player.cameraFollower.IsLookingAtPlayer);
        Assert.True(player.isPaused && Find<WaveController>().isPaused);
        Assert.False(player.GetComponent<PlayerControls>().enabled);
        Assert.True(Drew("Press E key to close."));

        Hover("Gun_02");
        Assert.Equal("Gun_02", van.LitUpgrade.name);
        Assert.True(Drew("UZI (10,000)"));
        Step("1 Fire1");
        Step("1");
        // With 0 points the 10,000-point UZI is not bought, and the Magnum stays equipped.
        Assert.Equal(0, player.Score);
        Assert.IsType<Magnum>(player.GetCurrentWeapon());

        player.AwardPoints(15000);
        Step("1 Fire1");
        Step("1");
        // From 15,000 points the UZI costs 10,000, leaving 5,000, and equips the MachineGun.
        Assert.Equal(5000, player.Score);
        Assert.IsType<MachineGun>(player.GetCurrentWeapon());
        Assert.True(Drew("UZI (EQUIPPED)"));
        Hover("Gun_01");
        Assert.True(Drew("MAGNUM (AVAILABLE)"));

        Step("1 E");
        Step("60");
        Assert.True(player.cameraFollower.IsLookingAtPlayer);
        Assert.False(player.isPaused || Find<WaveController>().isPaused);
        Assert.True(player.GetComponent<PlayerControls>().enabled);
        // The player is invincible right after closing the van.
        Assert.True(player.IsInvincible);
    }

    [Fact]
    public void KeysStepOnceEveryTenthOfASecondWhileHeldAndAFullHealthItemShowsMax()
    {
        OpenVan();
        player.currentHitpoints = 4;
        Assert.Equal("Gun_01", van.LitUpgrade.name);
        // At 0.02 s a step, 30 held steps are 0.6 s, about six moves at one move per tenth of a
        // second.
        Step("30 Horizontal=1");
        Assert.Equal("Special_Ability_04", van.LitUpgrade.name);
        Step("6 Vertical=1");
        Assert.Equal("Special_Ability_03", van.LitUpgrade.name);
        Step("18 Vertical=-1");
        Assert.Equal("Character_Ability_02", van.LitUpgrade.name);
        // Current hitpoints were set to 4, the health cap, so the Health item's label reads MAX.
        Assert.True(Drew("HEALTH (MAX)"));
    }

    [Fact]
    public void WalkingOutOfTheVansRangeClosesIt()
    {
        OpenVan();
        // Teleporting to the origin leaves the van's range, and within 60 steps the van is closed
        // as if E had been pressed.
        player.transform.position = Vector3.zero;
        Step("60");
        Assert.Null(player.localUpgradeVan);
        Assert.True(player.cameraFollower.IsLookingAtPlayer);
        Assert.False(player.isPaused);
    }
}
