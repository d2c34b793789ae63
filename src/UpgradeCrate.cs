/*
 * Pickup crate that reacts when a Player enters its trigger. It notifies the player and any
 * OnPickup listeners, plays effects, hides itself and is destroyed 1.3 seconds later.
 */
using UnityEngine;


public class UpgradeCrate : MonoBehaviour {

	public ParticleSystem pickupEmitter;
	public MeshRenderer crateMesh;
	private AudioSource audioSource;

	public delegate void PickupDelegate();
	/// <summary>
	/// Starting with an empty handler lets OnPickup be raised without a null check.
	/// </summary>
	public event PickupDelegate OnPickup = delegate {};

	public int maxParticles = 50;

	public void Awake() {
		// Replaces any inspector value with the first MeshRenderer found on this object or its
		// children.
		crateMesh = gameObject.GetComponentInChildren<MeshRenderer>();
		audioSource = GetComponent<AudioSource>();
	}

	public void OnTriggerEnter(Collider other) {
		
		Player player = other.GetComponent<Player>();
		
		if (player == null) {
			return;
		}

		player.OnPickupGrabbed();
		pickupEmitter.Emit(maxParticles);

		OnPickup();

		audioSource.Play();
		crateMesh.gameObject.SetActive(false);
		// The trigger goes off, so entering again during the 1.3 s delay picks up nothing.
		collider.enabled = false;
		Invoke("DestroyCrate", 1.3f);
	}

	private void DestroyCrate() {
		Destroy(gameObject);
	}
}
