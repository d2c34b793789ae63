/*
 * Timed special that spawns lightCount SearchLights, spread by phase and radius around the player.
 * After specialTime it destroys them all and queues itself for removal.
 */
using System;
using UnityEngine;

class SearchLightSpecial : AdvancedSpecial {
	public float specialTime;
	public int playerRadius;
	public int lightCount;
	public GameObject searchLightPrefab;
	public Player owningPlayer;
	public AudioClip soundEffect;

	private float specialTimer = 0.0f;
	private GameObject[] searchLights;
	
	public override bool HasLimitedDuration { get { return true; } }
	public override float TotalDuration { get { return specialTime; } }
	public override float TimeLeft { get { return Math.Max(0.0f, specialTime - specialTimer); } }

	public override void UpdateSpecial(float dt) {
		specialTimer += dt;
		if (specialTimer > specialTime) {
			specialTimer = 0.0f;
			Undo(owningPlayer);
		}
	}
	
	public override bool Do (Player player) {
		owningPlayer = player;

		searchLights = new GameObject[lightCount];
		// The full turn is split evenly: lightCount 4 gives π/2, so the lights start at phases
		// π/2, π, 3π/2 and 2π.
		float angle = 360.0f / lightCount * Mathf.Deg2Rad;
		// Divided as floats: playerRadius 10 and lightCount 4 give 2.5.
		float lightRadius = (float)playerRadius / lightCount;
		
		for(int i = 0; i < lightCount; i++) {
			searchLights[i] = (GameObject) Instantiate(searchLightPrefab);
			searchLights[i].transform.position = player.transform.position;
			// Each light stays hidden until its first unpaused Update, which enables it and places
			// it on its path in the same frame.
			searchLights[i].GetComponentInChildren<Renderer>().enabled = false;
			SearchLight l = searchLights[i].GetComponent<SearchLight>();
			if(l != null) {
				l.owningPlayer = player;
				l.phase = (i + 1) * angle;
				// Radii grow by lightRadius per light; with the 2.5 example they are 2.5, 5, 7.5
				// and 10.
				l.radius = (i + 1) * lightRadius;
			}
		}
		audio.PlayOneShot(soundEffect);
		return true;
	}
	
	public override void Undo (Player player) {
		for(int i = 0; i < lightCount; i++) {
			Destroy(searchLights[i]);
		}
		owningPlayer = null;
		player.removeSpecial.Add(this);
	}

}
