/*
 * Spawns the prefab from the named pool at this object's position and rotation every spawnInterval
 * seconds, from Start onward without stopping.
 */
using UnityEngine;
using System.Collections;

public class ReallySimpleParticleSpawner : MonoBehaviour {

	public string			poolName;
	public ParticleSystem	prefab;
	public float			spawnInterval = 1f;

	// Use this for initialization
	void Start () {
		StartCoroutine( ParticleSpawner() );
	}
	
	IEnumerator ParticleSpawner( ) {
		while( true ) {
			PoolManager.Pools[poolName].Spawn( prefab, transform.position, transform.rotation );
			yield return new WaitForSeconds( spawnInterval );
		}
	}
}
