/*
 * Spawns one upgrade crate at a random child position. It then waits for that crate's pickup
 * before scheduling the next one spawnInterval seconds later.
 */
using UnityEngine;

public class UpgradeCrateController : MonoBehaviour {
	
	public UpgradeCrate cratePrefab;
	public float spawnInterval = 90.0f;

	public AudioClip spawnClip;
	
	private System.Collections.Generic.List<Transform> spawnPoints = new System.Collections.Generic.List<Transform>();
	
	private void Awake() {
		// Children are read only once here, so crates later parented to this object never become
		// spawn points.
		foreach(Transform child in transform) {
			spawnPoints.Add(child);
		}
		Invoke("SpawnCrate", spawnInterval);
	}
	
	private void SpawnCrate() {
		// With no children the chain of spawns ends here.
		if(spawnPoints.Count == 0) {
			return;
		}

		Transform spawnPos = spawnPoints[Random.Range(0, spawnPoints.Count)];
		UpgradeCrate crate = Instantiate(cratePrefab) as UpgradeCrate;
		crate.transform.parent = transform;
		// The crate and the spawn point share this parent, so copying localPosition puts the crate
		// on the point.
		crate.transform.localPosition = spawnPos.localPosition;
		crate.OnPickup += spawnedCrate_OnPickup;

		if (spawnClip != null) {
			AudioSource.PlayClipAtPoint(spawnClip, Camera.main.transform.position);
		}
	}

	void spawnedCrate_OnPickup ()
	{
		Invoke("SpawnCrate", spawnInterval);
	}
}
