/*
 * Moves a pooled projectile straight along its forward axis each frame and returns it to the
 * "Bullets" pool, either when its lifetime runs out or after its impact effect plays. A weapon
 * spawns it, calls SetBullet to reset its state and placement, then calls FireBullet to start the
 * movement and lifetime coroutines. This order matters because FireBullet reads the lifetime that
 * SetBullet stored. The first trigger contact flags a child TDCollider as hit, hides the mesh and
 * stops movement. The bullet is then despawned once the impact particle's duration has passed.
 */
using UnityEngine;
using System.Collections;

public class Bullet : MonoBehaviour
{
    public Player owningPlayer;

    public int damage;
    float bulletSpeed;
    float liveSpawn;

    bool moving;

    ParticleSystem impactParticle;

    /// <summary>
    /// Latches on the first trigger contact so that later overlaps in the same flight are ignored.
    /// </summary>
    bool hit = false;

    public void OnSpawned()
    {
        renderer.enabled = true;
    }

    public void SetBullet(int damage, float speed, float liveSpawn, Vector3 startPos, Quaternion startRot)
    {
        this.damage = damage;
        this.bulletSpeed = speed;
        this.liveSpawn = liveSpawn;

        // Pooled instances come back with hit and moving still set from their last use, so both
        // are cleared here before the coroutines start again.
        hit = false;
        moving = false;

        transform.rotation = startRot;
        transform.position = startPos;

        impactParticle = GetComponentInChildren<ParticleSystem>();
    }

    public void FireBullet()
    {
        StartCoroutine(MoveBullet());
        StartCoroutine(DestroyOverTime(liveSpawn));
    }

    IEnumerator MoveBullet()
    {
        moving = true;
        while (gameObject.active && moving)
        {
            transform.position = transform.position + (transform.forward * bulletSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

    }

    IEnumerator DestroyOverTime(float liveSpawn)
    {
        yield return new WaitForSeconds(liveSpawn);

        if (gameObject)
            PoolManager.Pools["Bullets"].Despawn(transform);
    }

    void OnTriggerEnter(Collider other)
    {
        if (hit == true)
            return;
        hit = true;

        TDCollider bc = this.FindChildOfType<TDCollider>();
        if (bc != null)
        {
            bc.hit = true;
        }
        StartCoroutine(PlayImpactParticle());
    }

    private T FindChildOfType<T>() where T : Component
    {
        Component[] components = GetComponentsInChildren(typeof(T), true);
        if (components.Length > 0)
        {
            return components[0].GetComponent<T>();
        }
        return null;
    }


    public IEnumerator PlayImpactParticle()
    {
        renderer.enabled = false;
        moving = false;
        impactParticle.Play();
        yield return new WaitForSeconds(impactParticle.duration);

        PoolManager.Pools["Bullets"].Despawn(transform);
    }
}
