/*
 * Deals the parent bullet's damage, credited to its owning player, to the first Enemy its trigger
 * touches, then despawns the parent bullet. The hit flag, which Bullet can also set, blocks a
 * second hit in one flight.
 */
using UnityEngine;

class TDCollider : MonoBehaviour
{
    Bullet parent;

    public bool hit = false;
    void Awake()
    {
        parent = transform.parent.gameObject.GetComponent<Bullet>();
        hit = false;
    }

    public void OnSpawned()
    {
        hit = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (hit == true)
            return;

        Enemy enemy = other.gameObject.GetComponent<Enemy>();
        enemy.TakeDamage(parent.owningPlayer, parent.damage);

        // The bullet goes back to its pool.
        PoolManager.Pools["Bullets"].Despawn(transform.parent);
        hit = true;
    }
}
