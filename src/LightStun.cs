/*
 * Applies a damage-over-time ailment to enemies entering the trigger and removes it by the name
 * "DOT" when they leave.
 */
using UnityEngine;

public class LightStun : MonoBehaviour {


	void OnTriggerEnter(Collider other){
		Enemy enemy = other.gameObject.GetComponent<Enemy>();
		if(enemy != null){
            enemy.AddStatusAilment(new DamageOverTime("DOT", 1, 0.25f, 10, enemy));
		}
	}

    void OnTriggerExit(Collider other)
    {
        Enemy enemy = other.gameObject.GetComponent<Enemy>();
        if (enemy != null)
        {
            enemy.RemoveAilmentWithName("DOT");
        }
    }
}
