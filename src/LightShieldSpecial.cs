/*
 * Timed special that spawns a LightShield on the player and plays a sound. After specialTime
 * seconds it destroys the shield and queues itself for removal.
 */
using System;
using UnityEngine;

class LightShieldSpecial : AdvancedSpecial {
	public float specialTime;
	public int damage;
	public GameObject lightShieldPrefab;
	public AudioClip soundEffect;
	
	private Player owningPlayer;
	private GameObject lightShield;
	private float specialTimer = 0.0f;
	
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
		Debug.Log("LightShieldSpecial: " + player);
		owningPlayer = player;
		lightShield = (GameObject) Instantiate(lightShieldPrefab);
		// The shield stays hidden until LightShield.Update first runs, which enables the renderer
		// and moves the shield onto the player in the same frame.
		lightShield.GetComponentInChildren<Renderer>().enabled = false;
		LightShield ls = lightShield.GetComponent<LightShield>();
		if(ls != null)
		{
			ls.owningPlayer = player;
		}

		audio.PlayOneShot(soundEffect);

		return true;
	}
	
	public override void Undo (Player player) {
		// The owner is cleared before the shield is destroyed; the player passed in still receives
		// the removal entry.
		owningPlayer = null;
		Destroy(lightShield);
		player.removeSpecial.Add(this);
	}
}
