/*
 * Base for weapons. On Awake it finds the owning Player up the transform hierarchy, it shows and
 * hides the weapon object, and it gives subclasses flash and audio helpers to call from their
 * FireBullet overrides. The flash steps through the four quarters of a 2x2 texture sheet by
 * shifting the material's texture offset. It plays either once per PlayFlash or repeatedly through
 * FlashLoop while a subclass keeps setting keepOnFlashLooping. Audio is either a random clip or
 * the first clip looping while PlayLoopAudio keeps refreshing its timer.
 */
using UnityEngine;
using System.Collections;

public class WeaponType : MonoBehaviour {
    public Player owningPlayer;
    
    public Texture2D weaponIcon;

    public WeaponsSelector.WeaponTypes type;

    public GameObject BulletPrefab;

    public float BulletLiveSpawn = 0.0f;

    public Transform FirePoint;

    public float FireRateInterval = 1.0f;
    public float BulletSpeed = 10.0f;

    public Renderer FlashRenderer;
    public float FlashInterval = 0.1f;

	/// <summary>
	/// Base damage per bullet; subclasses multiply it by the fire multiplier and truncate the
	/// result to an int.
	/// </summary>
	public int BulletHitCount = 10;

    public string PlayFireAnimation;

    public AudioClip[] FireClips;

    /// <summary>
    /// Set by subclasses while firing. FlashLoop clears it at the start of each cycle and repeats
    /// only if it was set again in the meantime.
    /// </summary>
    protected bool keepOnFlashLooping;
    private bool flashLoopRunning;

    private bool audioLoopRunning;
    private float audioCurrentTime;

    public virtual void FireBullet(float dmgMultiplier) { }

    public void Awake()
    {
        // Walks upward from the parent and takes the first Player found. If none is found,
        // owningPlayer keeps whatever value it already had.
        for (var trans = transform.parent; trans != null; trans = trans.parent)
        {
            var player = trans.GetComponent<Player>();
            if (player != null)
            {
                owningPlayer = player;
                break;
            }

            if (trans.parent == trans)
            {
                break;
            }
        }
    }

    public virtual void ShowWeapon()
    {
        gameObject.SetActive(true);
    }

    public void HideWeapon()
    {
        gameObject.SetActive(false);
    }

    protected IEnumerator PlayFlashRoutine()
    {
        // Each frame lasts a quarter of FlashInterval; for example, 0.1 s gives 0.025 s per frame
        // and 0.1 s for the whole flash.
        float timeInterval = FlashInterval / 4.0f;
        FlashRenderer.enabled = true;
        FlashRenderer.material.mainTextureOffset = new Vector2(0.0f/2.0f, 0.0f/2.0f);
        yield return new WaitForSeconds(timeInterval);
        FlashRenderer.material.mainTextureOffset = new Vector2(1.0f/2.0f, 0.0f/2.0f);
        yield return new WaitForSeconds(timeInterval);
        FlashRenderer.material.mainTextureOffset = new Vector2(0.0f/2.0f, 1.0f/2.0f);
        yield return new WaitForSeconds(timeInterval);
        FlashRenderer.material.mainTextureOffset = new Vector2(1.0f/2.0f, 1.0f/2.0f);
        yield return new WaitForSeconds(timeInterval);
        FlashRenderer.enabled = false;
    }

    protected void PlayFlash()
    {
        if (!FlashRenderer) return;

        // Restarting by name cuts off a flash still in progress, so a quick second shot begins
        // again at the first frame.
        StopCoroutine("PlayFlashRoutine");
        StartCoroutine("PlayFlashRoutine");
    }

    protected void PlayFlashLoop()
    {
        if (!FlashRenderer) return;

        // The flag keeps a single FlashLoop running, so calls made while one is running do
        // nothing.
        if (!flashLoopRunning)
        {
            flashLoopRunning = true;
            StopCoroutine("FlashLoop");
            StartCoroutine("FlashLoop");
        }
    }

    private IEnumerator FlashLoop()
    {
        float timeInterval = FlashInterval / 4.0f;
        
        while(keepOnFlashLooping)
        {
            keepOnFlashLooping = false;

            FlashRenderer.material.mainTextureOffset = new Vector2(0.0f/2.0f, 0.0f/2.0f);
            yield return new WaitForSeconds(timeInterval);
            FlashRenderer.material.mainTextureOffset = new Vector2(1.0f/2.0f, 0.0f/2.0f);
            yield return new WaitForSeconds(timeInterval);
            FlashRenderer.material.mainTextureOffset = new Vector2(0.0f/2.0f, 1.0f/2.0f);
            yield return new WaitForSeconds(timeInterval);

            // If the flag was set again during the first three frames, the fourth frame is skipped
            // and the cycle restarts. Sustained fire therefore cycles through three quarters of
            // the sheet.
            if (keepOnFlashLooping == false)
            {
                FlashRenderer.material.mainTextureOffset = new Vector2(1.0f/2.0f, 1.0f/2.0f);
                yield return new WaitForSeconds(timeInterval);
            }
        }

        flashLoopRunning = false;
    }

    protected void PlayRandomAudio()
    {
        if (FireClips == null || FireClips.Length == 0 || !audio) return;

        int randomClipIndex = Random.Range(0, FireClips.Length);
        audio.clip = FireClips[randomClipIndex];
        audio.Play();
    }

    protected void PlayLoopAudio()
    {
        if (FireClips == null || FireClips.Length == 0 || !audio) return;

        audio.loop = true;
        // Each call tops the timer back up to 0.1 s, and AudioLoop stops the sound once 0.1 s
        // passes without another call.
        audioCurrentTime = 0.1f;

        // Only a silent source starts a new AudioLoop; while one is running, refreshing the timer
        // is enough to keep it going.
        if (!audio.isPlaying)
        {
            audio.Play();
            audioLoopRunning = true;
            StartCoroutine(AudioLoop());
        }

    }

    IEnumerator AudioLoop()
    {
        // The loop always uses the first fire clip.
        audio.clip = FireClips[0];
        while (audioCurrentTime > 0)
        {
            if (!audio.isPlaying)
            {
                audio.Play();
            }

            audioCurrentTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        audio.Stop();
        audioLoopRunning = false;
    }

}
