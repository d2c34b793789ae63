/*
 * Shared registry of spawn points, reached through the lazily created Instance. It picks a random
 * point that lies more than SPAWNRANGE units from a given position.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnpointController {
	
	public const int SPAWNRANGE = 10;
	
	private List<Spawnpoint> spawnpoints;
	private static SpawnpointController instance;
	
	public SpawnpointController() {
		spawnpoints = new List<Spawnpoint>();
	}
	
	public static SpawnpointController Instance {
		get {
			if (instance == null) instance = new SpawnpointController();
			return instance;
		}
	}
	
	public void RegisterSpawnpoint(Spawnpoint spawnpoint) {
		// There is no duplicate check: a point registered twice is listed twice and is twice as
		// likely to be chosen, and Unregister removes only one entry.
		spawnpoints.Add(spawnpoint);
	}
	
	public void UnregisterSpawnpoint(Spawnpoint spawnpoint) {
		spawnpoints.Remove(spawnpoint);
	}
	
	public List<Spawnpoint> GetSpawnpointsAwayFromPlayer(Vector3 playerPosition) {
		List<Spawnpoint> spawnpointsAway = new List<Spawnpoint>();
		foreach(Spawnpoint point in spawnpoints) {
			// Uses full 3D distance and a strict comparison, so a point exactly 10 units away is
			// excluded.
			if (Vector3.Distance(point.transform.position, playerPosition) > SPAWNRANGE) {
				spawnpointsAway.Add(point);
			}
		}
		return spawnpointsAway;
	}
	
	public Spawnpoint GetRandomSpawnpointAwayFromPlayer(Vector3 playerPosition) {
		List<Spawnpoint> spawnpointsAway = GetSpawnpointsAwayFromPlayer(playerPosition);
		
		if (spawnpointsAway != null && spawnpointsAway.Count > 0) {
			// Picks a uniform index from 0 to Count-1; the method returns null when no point is
			// far enough.
			return spawnpointsAway[Random.Range(0, spawnpointsAway.Count)];
		}
		
		return null;
	}
}
