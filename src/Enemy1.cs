/*
 * Enemy whose agent speed pulses on a sine wave, with a cycle drawn anew on each spawn.
 */
using UnityEngine;

public class Enemy1 : Enemy
{
    private float elapsedTime    = 0.0f;
    private float movementCycle  = 0.75f;

    public override void OnSpawned()
    {
        base.OnSpawned();
        // Scales the 0.75 s cycle by 0.9 to 1.1, anew on each spawn.
        this.movementCycle = 0.75f * (0.9f + Random.value / 5f);
        this.elapsedTime = 0;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();

        this.elapsedTime += Time.deltaTime;
        // Speed swings between 0 and twice baseSpeed over 2 × movementCycle; with a 0.75 s cycle
        // it peaks at 0.375 s.
        this.navMeshAgent.speed = this.baseSpeed +
            this.baseSpeed * Mathf.Sin(this.elapsedTime * Mathf.PI / this.movementCycle);
    }
}
