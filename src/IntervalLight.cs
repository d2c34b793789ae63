/*
 * Blinks this object's light, lit for onTime seconds and dark for offTime seconds, playing the
 * attached audio each time it turns on.
 */
using UnityEngine;

public class IntervalLight : MonoBehaviour {
    private AudioSource audioSource;

    private float currentTime;
    public float onTime = 0.2f;
    public float offTime = 1f;

    private void Awake() {
        this.audioSource = this.GetComponent<AudioSource>();
    }

    private void Update() {
        this.currentTime += Time.deltaTime;

        if (this.light.enabled) {
            if (this.currentTime >= this.onTime) {
                // Resetting to zero drops any overshoot past the limit, so each phase lasts at
                // least its set time.
                this.currentTime = 0f;
                this.light.enabled = false;
            }
        } else {
            if (this.currentTime >= this.offTime) {
                this.currentTime = 0f;
                this.light.enabled = true;

                this.audioSource.Play();
            }
        }
    }
}
