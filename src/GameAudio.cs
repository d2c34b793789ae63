/*
 * Music player that fades in over 100 frames at start. Once the loaded scene is not in
 * scenesWithMusic, it fades out over 100 frames and destroys its own GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameAudio : MonoBehaviour
{
    public AudioClip mainMenuMusic;
    public AudioClip ingameMusic;
    public List<string> scenesWithMusic = new List<string>();

    private void Start()
    {
        this.StartCoroutine("FadeIn");
    }

    public void PlayMenuMusic()
    {
        Debug.Log("PLAYMENU");

        audio.clip = this.mainMenuMusic;
        audio.Play();
    }

    public void PlayGameMusic()
    {
        Debug.Log("PLAYGÄME");

        audio.clip = this.ingameMusic;
        audio.Play();
    }

    private void Update()
    {
        // Being in a scene not listed here starts the fade out, once: Update stops while it runs.
        if (!this.scenesWithMusic.Contains(Application.loadedLevelName)) {
            this.StartCoroutine("FadeOut");
            this.enabled = false;
        }
    }

    IEnumerator FadeIn()
    {
        var startVolume = audio.volume;

        audio.volume = 0f;

        for (var j = 0; j < 100; ++j) {
            // Volume steps once per frame, not per second: with a start volume of 0.8, frame 50
            // gives 0.4.
            audio.volume = startVolume * (j / 100f);
            yield return 0;
        }
    }

    IEnumerator FadeOut()
    {
        var startVolume = audio.volume;

        for (var i = 0; i < 100; ++i) {
            // The last step leaves startVolume / 100, and the object is then destroyed.
            audio.volume = startVolume * ((100 - i) / 100f);
            yield return 0;
        }

        Destroy(this.gameObject);
    }
}
