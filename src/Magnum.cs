/*
 * Fires one pooled bullet per call with a single flash and a random fire clip, aimed along the
 * owning player's forward direction.
 */
using UnityEngine;

public class Magnum : WeaponType
{
    public override void FireBullet(float dmgMultiplier)
    {
        GameObject bulletObject = PoolManager.Pools["Bullets"].Spawn(BulletPrefab.transform).gameObject;
        Bullet bullet = bulletObject.GetComponent<Bullet>();
        bullet.owningPlayer = owningPlayer;

        // Zeroing y keeps the shot level even if the player is tilted, and the bullet uses this
        // flat heading instead of FirePoint's own rotation.
        Vector3 forward = owningPlayer.transform.forward;
        forward.y = 0.0f;
        Quaternion rotation = Quaternion.LookRotation(forward);
        bullet.SetBullet((int)(BulletHitCount*dmgMultiplier), BulletSpeed, BulletLiveSpawn, FirePoint.position, rotation);

        PlayFlash();
        PlayRandomAudio();
        bullet.FireBullet();
    }
}
