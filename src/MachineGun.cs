/*
 * Fires one pooled bullet per call, with the weapon's damage scaled by the multiplier and
 * truncated to an int; for example, BulletHitCount 10 at a multiplier of 1.5 gives 15. Each frame
 * it also keeps the muzzle flash looping while Fire1 is held or its axis is below -0.5.
 */
using UnityEngine;

public class MachineGun : WeaponType
{
    void Update()
    {
        FlashRenderer.enabled = Input.GetButton("Fire1") || Input.GetAxis("Fire1") < -0.5f;
        keepOnFlashLooping = FlashRenderer.enabled;

        if (FlashRenderer.enabled == true)
            PlayFlashLoop();
    }

    public override void FireBullet(float dmgMultiplier)
    {
        GameObject bulletObject = PoolManager.Pools["Bullets"].Spawn(BulletPrefab.transform).gameObject;
        Bullet bullet = bulletObject.GetComponent<Bullet>();
        bullet.SetBullet((int)(BulletHitCount*dmgMultiplier), BulletSpeed, BulletLiveSpawn, FirePoint.position, FirePoint.rotation);

        bullet.owningPlayer = owningPlayer;

        PlayFlashLoop();
        PlayLoopAudio();
        bullet.FireBullet();
    }
}
