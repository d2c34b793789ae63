/*
 * Follows its player and damages touching enemies at most once per dotTime across all of them,
 * because a single canDot flag is shared.
 */
using UnityEngine;

public class LightShield : MonoBehaviour {
	public Player owningPlayer;
	public float dotTime;
	public int damage;

	private float dotTimer = 0.0f;
	private Renderer renderer;
	private bool canDot = true;
	
	private void Start() {
		renderer = GetComponentInChildren<Renderer>();
	}
	
	private void Update() {
		if (!renderer.enabled) {
			renderer.enabled = true;
		}
		// The shield follows the player even while paused; only the re-arm timer stops.
		transform.position = owningPlayer.transform.position;
		if(!owningPlayer.isPaused) {
			dotTimer += Time.deltaTime;
			if (dotTimer > dotTime) {
				canDot = true;
				dotTimer = 0.0f;
			}
		}
	}

	private void OnTriggerStay(Collider other) {
		if(!owningPlayer.isPaused) {
			Enemy enemy = other.gameObject.GetComponent<Enemy>();
			if(!enemy) {
				return;
			}
			
			// A hit disarms the shield until Update re-arms it after dotTime unpaused seconds.
			if (canDot) {
				enemy.TakeDamage(owningPlayer, damage);
				canDot = false;
				dotTimer = 0.0f;
			}
		}
	}

}
