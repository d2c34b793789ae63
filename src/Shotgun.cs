/*
 * Fires bulletCount pooled pellets at once, fanned evenly across spread degrees around the owning
 * player's forward direction. Each trigger plays one flash, a random fire clip and a shoot
 * particle. Every pellet's renderer is turned off, so only the particle shows the blast, and every
 * pellet carries the full scaled damage.
 */
using UnityEngine;
using System.Collections;

public class Shotgun : WeaponType
{
    public ParticleSystem shootParticle;

    public int bulletCount = 5;
    public int spread = 90;

    public override void FireBullet(float dmgMultiplier)
    {
        // Each pellet gets an equal slice of the arc. Example: 90/5 gives 18; 90/7 gives 12.86.
        float spreadSlice = (float)spread / bulletCount;

        PlayFlash();
        PlayRandomAudio();
        StartCoroutine(PlayShootParticle());

        for (int i = 0; i < bulletCount; i++)
        {
            GameObject bulletObject = PoolManager.Pools["Bullets"].Spawn(BulletPrefab.transform).gameObject;
            Bullet bullet = bulletObject.GetComponent<Bullet>();
            bullet.owningPlayer = owningPlayer;

            bullet.GetComponent<Renderer>().enabled = false;

            Vector3 forward = owningPlayer.transform.forward;
            // Pellets fly through the middle of their slices. Example: -36, -18, 0, 18, 36.
            Quaternion rotation = Quaternion.LookRotation(forward) * Quaternion.AngleAxis((spreadSlice - spread) / 2, Vector3.up) * Quaternion.AngleAxis(i * spreadSlice, Vector3.up);
            bullet.SetBullet((int)(BulletHitCount*dmgMultiplier), BulletSpeed, BulletLiveSpawn, FirePoint.position, rotation);

            // Pushes each pellet one unit along its own heading from the fire point, so the fan
            // starts already opened instead of from a single point.
            Vector3 position = bullet.transform.localPosition;
            position += bullet.transform.forward;
            bullet.transform.localPosition = position;

            bullet.FireBullet();
        }
    }

    public IEnumerator PlayShootParticle()
    {
        shootParticle.Play();
        yield return new WaitForSeconds(shootParticle.duration);
    }
}
