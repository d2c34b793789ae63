/*
 * Moves a damaging light along a looping path around its player, at the height of whatever a short
 * downward ray hits. While unpaused, it damages each enemy in its trigger on every physics step.
 */
using UnityEngine;

public class SearchLight : MonoBehaviour {
	public Player owningPlayer;
	public float speed;
	public int damage;
	public float radius;
	public float phase;
	private bool invert = false;

	private Renderer renderer;
	
	private void Start() {
		Animation anim = GetComponent<Animation>();
		anim["Searchlight_Model"].wrapMode = WrapMode.Loop;
		anim.Play("Searchlight_Model");
		renderer = GetComponentInChildren<Renderer>();
	}
	
	private void Update() {
		if(!owningPlayer.isPaused) {
			if (!renderer.enabled) {
				renderer.enabled = true;
			}

			phase += speed * Time.deltaTime;
			// Each full turn flips invert, which mirrors x on the next turn, and wraps phase back
			// into the range 0 to 2π.
			if (phase > Mathf.PI * 2) {
				invert = !invert;
				phase -= Mathf.PI * 2;
			}
			
			Vector3 position = owningPlayer.transform.position;
			
			// The ray starts 2 units up along the light's own up axis and reaches 4 units. A hit
			// sets y to the hit collider's transform y, not to the hit point.
			Vector3 rayStart = position + transform.up * 2;
			Vector3 rayDirection = -transform.up;
			RaycastHit hit;
			if (Physics.Raycast(rayStart, rayDirection, out hit, 4f)) {
				float height = hit.collider.transform.position.y;
				position.y = height;
			}
			
			// Both parts scale with sin(2·phase) and are then rotated by phase. At phase π/4,
			// radius 2 and no inversion, x = y = 2, and the offsets become 0 on x and about 2.83
			// on z.
			float x = Mathf.Sin(phase * 2) * radius * ((invert) ? -1 : 1);
			float y = Mathf.Sin(phase * 2) * radius;
			
			position.x += x * Mathf.Cos(phase) - y * Mathf.Sin(phase);
			position.z += x * Mathf.Sin(phase) + y * Mathf.Cos(phase);
			
			transform.position = position;
		}
	}

	private void OnTriggerStay(Collider other) {
		if(!owningPlayer.isPaused) {
			Enemy enemy = other.gameObject.GetComponent<Enemy>();
			if(!enemy) {
				return;
			}
			
			enemy.TakeDamage(owningPlayer, damage);
		}
	}

}
