// Replacement for the object-pool plug-in the scripts call as PoolManager.Pools[name] (not the
// plug-in itself): pools made on first use of their name, instances reused after Despawn, and
// OnSpawned / OnDespawned sent to an instance and its children.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
    public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}

public class SpawnPoolsDict
{
    readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

    public SpawnPool this[string poolName]
    {
        get
        {
            SpawnPool pool;
            if (!pools.TryGetValue(poolName, out pool)) pools[poolName] = pool = new SpawnPool();
            return pool;
        }
    }
}

public class SpawnPool
{
    // Despawned instances waiting for reuse, by prefab, and the prefab of every spawned instance.
    readonly Dictionary<Transform, List<Transform>> idle = new Dictionary<Transform, List<Transform>>();
    readonly Dictionary<Transform, Transform> spawned = new Dictionary<Transform, Transform>();

    public Transform Spawn(Transform prefab)
    {
        return Spawn(prefab, prefab.position, prefab.rotation);
    }

    public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
    {
        Forget();
        List<Transform> free;
        Transform inst = null;
        if (idle.TryGetValue(prefab, out free) && free.Count > 0)
        {
            inst = free[0];
            free.RemoveAt(0);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
        }
        else
        {
            inst = ((GameObject)Object.Instantiate(prefab.gameObject, pos, rot)).transform;
        }
        spawned[inst] = prefab;
        inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
        return inst;
    }

    /// <summary>Plays the particle system and despawns it once its duration has passed.</summary>
    public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
    {
        Transform inst = Spawn(prefab.transform, pos, rot);
        ParticleSystem ps = inst.GetComponent<ParticleSystem>();
        ps.Play();
        PoolDespawnTimer timer = inst.GetComponent<PoolDespawnTimer>() ?? inst.gameObject.AddComponent<PoolDespawnTimer>();
        timer.Begin(this, ps.duration);
        return ps;
    }

    public void Despawn(Transform instance)
    {
        Forget();
        Transform prefab;
        if (instance == null || !spawned.TryGetValue(instance, out prefab)) return;
        spawned.Remove(instance);
        instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
        instance.gameObject.SetActive(false);
        List<Transform> free;
        if (!idle.TryGetValue(prefab, out free)) idle[prefab] = free = new List<Transform>();
        free.Add(instance);
    }

    // Instances destroyed meanwhile (by a script or a level change) are dropped.
    void Forget()
    {
        foreach (Transform t in new List<Transform>(spawned.Keys))
            if (t == null) spawned.Remove(t);
        foreach (List<Transform> free in idle.Values)
            free.RemoveAll(t => t == null);
    }
}

/// <summary>Despawns a pooled particle system when its time is up.</summary>
public class PoolDespawnTimer : MonoBehaviour
{
    SpawnPool pool;
    float left;

    public void Begin(SpawnPool owner, float seconds)
    {
        pool = owner;
        left = seconds;
    }

    void Update()
    {
        left -= Time.deltaTime;
        if (left <= 0) pool.Despawn(transform);
    }
}
