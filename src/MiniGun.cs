/*
 * Fires a hitscan shot on each call. A visible bullet with its box collider turned off flies only
 * for show, while a raycast from FirePoint up to FireDistance either damages an Enemy directly or
 * places the impact particle at the hit point. Each shot also refreshes a countdown that keeps the
 * barrel rotation animation playing through a single AnimationLoop coroutine.
 */
using UnityEngine;
using System.Collections;

public class MiniGun : WeaponType
{
    public ParticleSystem ImpactParticle;
    public ParticleSystem TraceParticle;
    public float FireDistance = 30.0f;
    public Animation RotationAnimation;
    float currentTime;
    float BulletSpread = 20.0f;
    
    bool animationRunning;

    void Update()
    {
        FlashRenderer.enabled = Input.GetButton("Fire1") || Input.GetAxis("Fire1") < -0.5f;
        keepOnFlashLooping = FlashRenderer.enabled;

        if (FlashRenderer.enabled == true)
            PlayFlashLoop();
    }

    public override void ShowWeapon()
    {
        base.ShowWeapon();
        // Deactivating the object stops its coroutines, so the flag is cleared here to let the
        // next shot start AnimationLoop again.
        animationRunning = false;
    }

    public override void FireBullet(float dmgMultiplier)
    {
        PlayFlashLoop();
        PlayLoopAudio();
        // Each shot resets the spin countdown to 0.5 s, and a raycast hit below lowers it to 0.25
        // s, so the barrel keeps spinning only briefly after the last shot.
        currentTime = 0.5f;
        if (!animationRunning)
        {
            animationRunning = true;
            StartCoroutine(AnimationLoop());
        }

        GameObject bulletObject = PoolManager.Pools["Bullets"].Spawn(BulletPrefab.transform).gameObject;
        Bullet bullet = bulletObject.GetComponent<Bullet>();
        bullet.owningPlayer = owningPlayer;
        Vector3 forward = owningPlayer.transform.forward;
        
        Quaternion rotation = Quaternion.LookRotation(forward);
        // Adds a random yaw of up to half of BulletSpread either way, here between -10 and +10
        // degrees. Only the visible bullet scatters; the damaging ray follows FirePoint.forward.
        rotation *= Quaternion.Euler(0.0f, (Random.value - 0.5f) * BulletSpread, 0.0f);

        bullet.transform.GetComponentInChildren<BoxCollider>().enabled = false;
        bullet.SetBullet((int)(BulletHitCount*dmgMultiplier), BulletSpeed, BulletLiveSpawn, FirePoint.position, rotation);
        bullet.FireBullet();
        
        PlayRandomAudio();

        RaycastHit hit;
        if (Physics.Raycast(FirePoint.position, FirePoint.forward, out hit, FireDistance))
        {
            currentTime = 0.25f;
            Enemy enemy = hit.transform.GetComponent<Enemy>();
            if (enemy)
            {
                enemy.TakeDamage(owningPlayer, (int)(BulletHitCount * dmgMultiplier));
            }
            else
            {
                ImpactParticle.transform.position = hit.point;
                ImpactParticle.Play();
            }
        }
    }

    IEnumerator AnimationLoop()
    {
        RotationAnimation.Play();
        while (currentTime > 0)
        {
            currentTime -= Time.deltaTime;
            yield return 0;
        }
        RotationAnimation.Stop();
        animationRunning = false;
    }
}
