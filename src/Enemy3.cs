/*
 * Enemy whose agent speed pulses like Enemy1's, with a narrower random cycle and the speed floored
 * at zero.
 */
using UnityEngine;

public class Enemy3 : Enemy
{
    private float elapsedTime    = 0.0f;
    private float movementCycle  = 0.75f;

    public override void OnSpawned()
    {
        base.OnSpawned();
		// Scales the 0.75 s cycle by 0.95 to 1.05, anew on each spawn.
		this.movementCycle = 0.75f * (0.95f + Random.value * 0.1f);
        this.elapsedTime = 0;
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        this.elapsedTime += Time.deltaTime;
        // With a 0.75 s cycle, speed peaks at twice baseSpeed at 0.375 s and reaches zero at 1.125
        // s.
        this.navMeshAgent.speed = Mathf.Max( 0, this.baseSpeed +
            this.baseSpeed * Mathf.Sin(this.elapsedTime * Mathf.PI / this.movementCycle));
    }
}
