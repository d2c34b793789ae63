/*
 * Checks how each gun's shots behave. Magnum bullets are pooled and reused, held fire follows the
 * gun's rate, and the damage multiplier applies to hits. The MiniGun deals its damage at once, and
 * shotgun pellets spread symmetrically. Select gives the player one of its child weapons, and
 * enemies start from the default Enemy2's 20 hitpoints.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WeaponTests : World
{
    Player player;

    WeaponType Select<T>() where T : WeaponType
    {
        // Includes inactive children, since guns the player hasn't collected are among them.
        // AddWeapon also selects the gun, as the scroll test shows.
        WeaponType gun = player.GetComponentsInChildren(typeof(WeaponType), true).Cast<WeaponType>().First(g => g is T);
        player.GetWeaponSelector().AddWeapon(gun);
        return gun;
    }

    [Fact]
    public void AMagnumBulletTakesTheHitPointsOfTheEnemyItReachesWithRecoilAndMuzzleLight()
    {
        player = Play();
        Enemy enemy = EnemyAt(new Vector3(0, 0, 6));
        Step("1 Fire1");
        Bullet bullet = Find<Bullet>();
        Assert.Equal(2f, Field<Light>(player, "pointLight").intensity);
        // One shot lights the muzzle light at intensity 2 and kicks the player back 0.1 along z.
        Assert.Equal(-0.1f, player.transform.position.z, 2);
        Step("20");
        // Twenty steps bring the bullet 6 units to the enemy, which loses 10 of its 20 hitpoints.
        Assert.Equal(10, Field<int>(enemy, "currentHitPoints"));
        Assert.True(Drew("-10"));
        Assert.False(bullet == null || bullet.gameObject.activeSelf);
        Step("1 Fire1");
        // The spent bullet was deactivated rather than destroyed, and the next shot reuses that
        // same object.
        Assert.Same(bullet, Find<Bullet>());
    }

    [Fact]
    public void HeldFireShootsAtTheGunsRate()
    {
        player = Play();
        Step("50 Fire1");
        // Recoil adds up per shot: 50 steps (1 s) of held Magnum fire end 0.3 back, three 0.1
        // kicks.
        Assert.Equal(-0.3f, player.transform.position.z, 2);
        Select<MachineGun>();
        Step("1");
        Step("50 Fire1");
        // The MachineGun's second 1 s of held fire adds 0.9 more, taking z from -0.3 to -1.2.
        Assert.Equal(-1.2f, player.transform.position.z, 2);
    }

    [Fact]
    public void MachineGunBulletsHitAndTheDamageSpecialDoublesThem()
    {
        player = Play();
        Select<MachineGun>();
        player.GetComponent<PlayerControls>().dmgMultiplier = 2;
        Enemy enemy = EnemyAt(new Vector3(0, 0, 6));
        Step("1 Fire1");
        Step("20");
        // The enemy drops from 20 to 12. That 8-point loss is one hit under the doubled multiplier
        // set above.
        Assert.Equal(12, Field<int>(enemy, "currentHitPoints"));
    }

    [Fact]
    public void TheMiniGunsRayDamagesAtOnceAndItsBulletOnlyShows()
    {
        player = Play();
        Select<MiniGun>();
        Enemy enemy = EnemyAt(new Vector3(0, 0, 6));
        Step("1 Fire1");
        // The ray hits in the firing step itself (20 to 17), and the following 30 steps bring no
        // further damage from its bullet.
        Assert.Equal(17, Field<int>(enemy, "currentHitPoints"));
        Step("30");
        Assert.Equal(17, Field<int>(enemy, "currentHitPoints"));
    }

    [Fact]
    public void ShotgunPelletsSitEvenlyAndSymmetricallyAboutTheAim()
    {
        player = Play();
        Select<Shotgun>();
        player.transform.rotation = Quaternion.Euler(0, 30, 0);
        Step("1 Fire1");
        // LerpAngle(30, y, 1) returns 30 plus the shortest signed turn to y, so subtracting 30
        // gives an offset in -180..180. For example, a pellet at 354° yields -6 - 30 = -36.
        float[] angles = Object.FindObjectsOfType(typeof(Bullet)).Select(b => Mathf.LerpAngle(30, ((Bullet)b).transform.eulerAngles.y, 1) - 30)
            .OrderBy(a => a).ToArray();
        Assert.Equal(new[] { -36f, -18f, 0f, 18f, 36f }, angles.Select(a => (float)System.Math.Round(a, 1)).ToArray());
    }

    [Fact]
    public void ShotgunPelletsHitTheEnemyAhead()
    {
        player = Play();
        Select<Shotgun>();
        Enemy enemy = EnemyAt(new Vector3(0, 0, 5));
        Step("1 Fire1");
        Step("20");
        // Pellets fired from 5 units away take the enemy from 20 to 14.
        Assert.Equal(14, Field<int>(enemy, "currentHitPoints"));
    }
}
