/*
 * Player controller that keeps hitpoints, a score with a kill-chain multiplier, timed specials and
 * the upgrade van shop. Start registers the player with PlayerController, caches its child parts
 * and hooks BulletShot to the weapon selector. Update ticks specials and the multiplier while not
 * paused, then drops queued specials. It also switches between gamepad and mouse input and drives
 * shop opening, selection and buying. Opening or closing the shop starts the FadeModel coroutine,
 * and only when that fade ends are enemies, waves and isPaused switched and isShowingUpgradeMenu
 * set. TakeDamage leads either to a timed invincibility or to OnDeath, which saves the high score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every Player. Update lowers it each frame, and each gamepad menu
    /// step sets it back to 0.1, so a held stick moves the selection about ten times a second.
    /// </summary>
    private static float itemSelectDelay = 0;

	public int currentHitpoints = 3;
	public int maxHitpoints = 3;
	/// <summary>
	/// Seconds passed to Invoke before StopTemporaryInvincibility clears invincible.
	/// </summary>
	public float invincibilityTime = 3f;
	public float hitRadius = 1f;

	public DungeonCamera cameraFollower;
	
	public UpgradeVan localUpgradeVan;
	
	public ParticleSystem hitParticleSystemPrefab;
	public ParticleSystem deathParticleSystemPrefab;

	private bool invincible;
	private int score;
	public bool hasHighscore = false;

	private SkinnedMeshRenderer characterMeshRenderer;
	
	// References parts of the player
	private WeaponsSelector weaponSelector;
	private CharacterController characterController;
	private Light pointLight;
	private Light hitLight;
	
	public List<AdvancedSpecial> specials = new List<AdvancedSpecial>();
	/// <summary>
	/// Specials queued for removal. Update drains this list after the specials loop, so the list
	/// being enumerated is never changed during the loop.
	/// </summary>
	public List<AdvancedSpecial> removeSpecial = new List<AdvancedSpecial>();
    
    public int scoreMultiplier = 1;
    public int maxScoreMultiplier = 10;
    /// <summary>
    /// Seconds allowed between AwardPoints calls before Update resets the multiplier to 1.
    /// </summary>
    public float multiplierTime = 2.0f;
    /// <summary>
    /// Number of quick consecutive awards needed before the multiplier starts rising.
    /// </summary>
    public int multiplierActivateKill = 3;
	
	/// <summary>
	/// Set only when FadeModel finishes, so during the 0.5 s fade the shop still counts as closed.
	/// </summary>
	private bool isShowingUpgradeMenu;
	
	// GUI 
	public GUISkin hudSkin;
	
	public int CurrentHitpoints
	{
		get
		{
			return currentHitpoints;
		}
	}
	
	public int MaxHitpoints
	{
		get
		{
			return maxHitpoints;
		}
	}  
	
	public bool IsInvincible
	{
		get
		{
			return invincible;
		}
	}
	
	public int Score
	{
		get
		{
			return score;
		}
	}
	
	// Sounds
	public AudioClip[] impactSounds;
	
	// Listener
	public GameObject alPrefab;
	private AudioListener audioListener;
	
	/// <summary>
	/// Keeps the audio listener 2 units above the player.
	/// </summary>
	private Vector3 audioOffset = new Vector3(0, 2, 0);
	
	public bool isPaused = false;

	/// <summary>
	/// Screen-space cursor, centred in Start and ShowUpgradeTruck and following the mouse while the
	/// shop is open in mouse mode.
	/// </summary>
	public Vector3 cursorPos;
	
	/// <summary>
	/// Adds the special only when its Do call accepts this player. Returns false for a null list or
	/// a null special.
	/// </summary>
	public bool SetSpecial(AdvancedSpecial special)
	{
		if (specials == null || special == null)
			return false;
		
		if (special.Do(this))
		{
			specials.Add(special);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Linear search by specialName, with the first match winning.
	/// </summary>
	public bool HasSpecial(string name)
	{
		foreach (Special special in specials)
			if (special.specialName == name)
				return true;
			
		return false;
	}
	
	public AdvancedSpecial GetSpecial(string name)
	{
		foreach (AdvancedSpecial special in specials)
			if (special.specialName == name)
				return special;
		
		return null;
	}
	
	public bool IsUpgrading()
	{
		return isShowingUpgradeMenu;
	}
	
	public WeaponsSelector GetWeaponSelector()
	{
		return weaponSelector;
	}
	
	public WeaponType GetCurrentWeapon()
	{
		return weaponSelector.GetSelectedWeapon();
	}
	
	/// <summary>
	/// Searches this object and all descendants, inactive ones included, and returns the first
	/// GameObject with that exact name or null.
	/// </summary>
	public GameObject FindChildWithName(string name)
	{
		Component[] children = GetComponentsInChildren(typeof(Transform), true);
		
		foreach (Transform child in children)
			if (child.gameObject.name == name)
				return child.gameObject;
		
		return null;
	}
	
	/// <summary>
	/// Returns the first T found on this object or its descendants, inactive ones included, or null
	/// if there is none.
	/// </summary>
	private T FindChildOfType<T>() where T : Component
	{
		Component[] children = GetComponentsInChildren(typeof(T), true);
		
		if (children.Length > 0)
			return children[0].GetComponent<T>();
		
		return null;
	}
	
	/// <summary>
	/// Needs a WeaponsSelector and children named "Point light" and "Hit light", since their
	/// results are used without null checks.
	/// </summary>
	public void Start()
	{
		PlayerController.DefaultController.RegisterPlayer(this);
		
		// The player persists across level loads, and OnLevelWasLoaded moves it to each new
		// level's spawn point.
		DontDestroyOnLoad(gameObject);
		
		characterMeshRenderer = FindChildOfType<SkinnedMeshRenderer>();
		weaponSelector = FindChildOfType<WeaponsSelector>();
		weaponSelector.BulletShot += BulletShot;
		characterController = GetComponent<CharacterController>();
		pointLight = FindChildWithName("Point light").GetComponent<Light>();
		hitLight = FindChildWithName("Hit light").GetComponent<Light>();
		
		// Reuses a scene object named PlayerAudioListener if one exists, so reloads do not pile up
		// listeners. Otherwise it instantiates alPrefab.
		if (audioListener == null)
		{
			GameObject alInstance = GameObject.Find("PlayerAudioListener");
			
			if (alInstance == null)
				alInstance = (GameObject)Instantiate(alPrefab);
			
			alInstance.name = "PlayerAudioListener";
			
			audioListener = alInstance.GetComponent<AudioListener>();
			DontDestroyOnLoad(audioListener);
		}
		
		cursorPos = new Vector3(Screen.width / 2, Screen.height / 2);
	}
	
	public void OnDestroy()
	{	
		PlayerController.DefaultController.UnregisterPlayer(this);
	}
	
	// Search for a player spawn point and set the position (this way only 1 script has to handle the initial spawning behaviour)
	private void OnLevelWasLoaded(int levelIndex)
	{
		// If the new level has no PlayerSpawnPosition object, the player keeps its current
		// position.
		GameObject spawnPositionObject = GameObject.Find("PlayerSpawnPosition");
		
		if (spawnPositionObject != null)
		{
			Vector3 spawnPosition = spawnPositionObject.transform.position;
			transform.position = spawnPosition;
		}
	}
	
	/// <summary>
	/// Called through the weapon selector's BulletShot event. It flashes the point light, which
	/// Update fades by 0.5 per frame (gone in 4 frames), and pushes the player 0.1 units backwards
	/// along its facing.
	/// </summary>
	private void BulletShot()
	{
		pointLight.intensity = 2;
		Vector3 recoilDirection = transform.TransformDirection(Vector3.forward);
		characterController.Move(Vector3.Scale(recoilDirection, new Vector3(-0.1f, -0.1f, -0.1f)));
	}

	private void FixedUpdate()
	{
	}
	
	
	private Vector3 lastMousePosition = Vector3.zero;

	private void Update()
	{
		// Counts down even while paused, so menu navigation is never blocked by the pause.
		itemSelectDelay -= Time.deltaTime;

		// Editor-only debug keys for loading levels, setting score and hitpoints, and permanent
		// invincibility.
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			if (Input.GetKeyDown(KeyCode.F1))
			{
				Application.LoadLevel("BlockCity");
			}
			if (Input.GetKeyDown(KeyCode.F2))
			{
				Application.LoadLevel("BlockSubway");
			}
			if (Input.GetKeyDown(KeyCode.F3))
			{
				Application.LoadLevel("BlockJunkyard");
			}
		
			if (Input.GetKeyDown(KeyCode.F4))
			{
				score = 1000000;
			}
			if (Input.GetKeyDown(KeyCode.F5))
			{
				maxHitpoints = 3;
			}
			if (Input.GetKeyDown(KeyCode.F6))
			{
				invincible = true;
				invincibilityTime = Mathf.Infinity;
			}
		}
		
		// Pausing freezes specials and the multiplier timer, so opening the shop does not break a
		// kill chain.
		if (!isPaused)
		{
			foreach (AdvancedSpecial special in specials)
				special.UpdateSpecial(Time.deltaTime);
            
            multiplierTimer += Time.deltaTime;
            // Example with multiplierTime 2: 2.1 s without an award drops the multiplier to 1 and
            // clears the kill count.
            if (multiplierTimer > multiplierTime) {
                scoreMultiplier = 1;
                multiplierKilled = 0;
            }
		}
		
		foreach (AdvancedSpecial special in removeSpecial)
			specials.Remove(special);
		
		removeSpecial.Clear();
		
		audioListener.transform.position = transform.position + audioOffset;
		
		

		float v = Input.GetAxisRaw("Vertical");
		float h = Input.GetAxisRaw("Horizontal");
		
		// Switch between gamepad and mouse controls.
		if (!usingGamepad)
		{
			if (Mathf.Abs(v) > 0.1f || Mathf.Abs(h) > 0.1f)
			{
				usingGamepad = true;
				Screen.showCursor = false;
			}
		}
		else
		{
			if (lastMousePosition != Input.mousePosition)
			{
				usingGamepad = false;
				Screen.showCursor = true;
			}
		}
		
		if (Input.GetButtonDown("Action"))
		{
			// Near a van, Action opens the shop when the camera is on the player and closes it
			// otherwise. Away from a van, it can only close a shop that is still open.
			if (localUpgradeVan != null)
			{
				if (cameraFollower.IsLookingAtPlayer)
				{
					ShowUpgradeTruck();
				}
				else
				{
					HideUpgradeTruck();
				}
			}
			else
			{
				if (!cameraFollower.IsLookingAtPlayer) {
					HideUpgradeTruck();
				}
			}
		}
		
		if (isShowingUpgradeMenu)
		{
			if (usingGamepad)
			{
				float threshold = 0.5f;
				if (v < -threshold || v > threshold || h < -threshold || (h > threshold && (lastV > -threshold && lastV < threshold) || (lastH > -threshold && lastH < threshold)))
				{
					// A step happens only once itemSelectDelay has run out. Down or right moves to
					// the next upgrade, and up or left moves to the previous one.
					if (itemSelectDelay < 0)
					{
						if (v < -threshold || h > threshold)
						{
							localUpgradeVan.SelectNext();
						}
						else if (v > threshold || h < -threshold)
						{
							localUpgradeVan.SelectPrev();
						}
						
						itemSelectDelay = 0.1f;
	
						// LitUpgrade is compared before and after SetSelected, so the player turns
						// towards the box collider's world-space centre only when the lit upgrade
						// changes.
						BoxCollider oldBCToCheck = localUpgradeVan.LitUpgrade;
						
						localUpgradeVan.SetSelected();
						
						BoxCollider newBCToCheck = localUpgradeVan.LitUpgrade;
		
						if(newBCToCheck != null && oldBCToCheck != newBCToCheck)
						{
							Vector3 lookat = newBCToCheck.transform.TransformPoint(newBCToCheck.center);
							transform.LookAt(lookat);
						}
					}
				}
			}
			else
			{
				// Get mouse coordinate. Flip screen position so that z-axis points forward instead of backwards.
				Vector3 mPos = Input.mousePosition;
				
				cursorPos = mPos;
				
				mPos.z = Camera.main.nearClipPlane;
				
				Ray ray = Camera.main.ScreenPointToRay(mPos);
				// Every hit along the ray is checked. The first hit in the array that belongs to
				// one of the van's upgrade objects becomes the selection and is lit.
				RaycastHit[] hits = Physics.RaycastAll(ray);
				BoxCollider oldBCToCheck = localUpgradeVan.LitUpgrade;
				
				// Convert found item wat found by the mouse ray into an upgrade.
				List<GameObject> upgradeObjects = new List<GameObject>(localUpgradeVan.upgrades.Values);
				
				foreach (RaycastHit hit in hits)
				{
					if (upgradeObjects.Contains(hit.collider.gameObject))
					{
						localUpgradeVan.selectedUpgrade = hit.collider.gameObject;
						localUpgradeVan.LightUpgrade(hit.collider.name);
						break;
					}
				}
				
				// If the lit upgrade isn't null, turn character so to "look" at that upgrade;
				BoxCollider newBCToCheck = localUpgradeVan.LitUpgrade;
				
				if (newBCToCheck != null && oldBCToCheck != newBCToCheck)
				{
					Vector3 lookat = newBCToCheck.transform.TransformPoint(newBCToCheck.center);
					transform.LookAt(lookat);
				}
			}
		}
		
		// Stored after the shop handling, so the next frame can compare against this frame's stick
		// values.
		lastV = v;
		lastH = h;
		
		// Buys on Fire1 release. Example: with a score of 5000, a price of 3000 and SelectedAction
		// returning true, the score becomes 2000. A price above the score refuses the purchase
		// before SelectedAction is called.
		if (Input.GetButtonUp("Fire1") && isShowingUpgradeMenu && localUpgradeVan.selectedUpgrade != null)
		{
			int price = localUpgradeVan.SelectedPrice(this);
			
			// Not enough money to buy.
			if (price > score)
			{
				Debug.Log("Not enough money to purchase " + localUpgradeVan.SelectedName());
			}
			else if (localUpgradeVan.SelectedAction(this)) // Upgrade succesful.
			{
				score -= price;
			}
			else if (price < 0)
			{
				Debug.Log("Already have this weapon " + localUpgradeVan.SelectedName());
			}
			else
			{
				Debug.Log("Already have this special " + localUpgradeVan.SelectedName());
			}
		}
		
		// Fades are counted per frame, not per second. A hit light set to 4 reaches 0 after 20
		// frames.
		pointLight.intensity = Mathf.Clamp(pointLight.intensity - 0.5f, 0, 100);
		hitLight.intensity = Mathf.Clamp(hitLight.intensity - 0.2f, 0, 100);
		
		// Recorded last, so the next Update's mode switch sees only mouse movement between frames.
		lastMousePosition = Input.mousePosition;
	}

	private void OnGUI()
	{
		if (localUpgradeVan != null)
		{
			string key = "E key";
			
			// A 520-pixel-wide prompt, centred horizontally at y 32.
			Rect rect = new Rect((Screen.width - 520) / 2f, 32, 520, 80);
			GUIStyle style = hudSkin.label;
			// alignment is set on the skin's shared label style, so it also applies to later uses
			// of hudSkin.label.
			style.alignment = TextAnchor.MiddleCenter;
			
			if (isShowingUpgradeMenu)
			{
				GUI.Label(rect, "Press " + key + " to close.", style);
			}
			else
			{
				GUI.Label(rect, "Press " + key + " to open.", style);
			}
		}
		
		if (isShowingUpgradeMenu)
		{
			BoxCollider col = localUpgradeVan.LitUpgrade;
			
			if (col != null)
			{
				Vector3 worldPosition = col.transform.TransformPoint(col.center + col.bounds.extents);				
				Vector3 screenPosition = Camera.main.WorldToScreenPoint(worldPosition);
				
				// we need inverted y axis
				Rect rect = new Rect(screenPosition.x + 8, Screen.height - screenPosition.y, 110, 64);
				
				int selectedPrice = localUpgradeVan.SelectedPrice(this);
				
				// Color for name
				Color oldColor = hudSkin.label.normal.textColor;
				// Greyed out when the player cannot afford the upgrade or SelectedPrice reports
				// -2. Otherwise the highlight colour is used.
				if (selectedPrice > score || selectedPrice == -2)
				{
					hudSkin.label.normal.textColor = new Color(0.3f, 0.3f, 0.3f);
				}
				else
				{
					hudSkin.label.normal.textColor = new Color (1f, 0.27058825f, 0.6313726f);
				}
				
				string nameString = localUpgradeVan.SelectedName();
				
				// EQUIPPED is checked first. After that, -1 and -2 are status codes, and any other
				// price is shown with grouping, for example 12500 as "12,500".
				if (localUpgradeVan.IsSelectedUpgradeEquipped(this)) {
					nameString += " (EQUIPPED)";
				} else if (selectedPrice == -1) {
					nameString += " (AVAILABLE)";
				} else if (selectedPrice == -2) {
					nameString += " (MAX)";
				} else {
					nameString += " (" + selectedPrice.ToString("#,#", CultureInfo.InvariantCulture) + ")";
				}
				
				// Draw the name
				rect = new Rect((Screen.width - 520) / 2f, 62, 520, 80);
				GUIStyle style = hudSkin.label;
				style.alignment = TextAnchor.MiddleCenter;
				GUI.Label(rect, nameString, style);
				
				// Revert color
				hudSkin.label.normal.textColor = Color.white;
			}
		}
	}
	
	/// <summary>
	/// Hides the truck message, moves the camera to the van's anchor and look-at points, and fades
	/// the model out. Pausing happens when the fade ends.
	/// </summary>
	private void ShowUpgradeTruck()
	{
		GetComponent<PlayerControls>().gameHUD.HideTruckMsg();
		cameraFollower.LookAtPoint(localUpgradeVan.cameraLookatPoint.position, localUpgradeVan.cameraAnchorPoint.position);
		
		StartCoroutine(FadeModel(1.0f, 0.0f));
		
		cursorPos.x = Screen.width / 2;
		cursorPos.y = Screen.height / 2;
	}
	
	/// <summary>
	/// Returns the camera to the player and fades the model in. FadeModel resumes play when it
	/// finishes.
	/// </summary>
	private void HideUpgradeTruck()
	{
		cameraFollower.LookAtPlayer();
		StartCoroutine(FadeModel(0.0f, 1.0f));
	}
	
	/// <summary>
	/// Lerps the mesh alpha over 0.5 s. Time is clamped, so the last step lands exactly on toAlpha;
	/// with 0.2 s frames, progress runs 0.4, 0.8 and then 1.0.
	/// </summary>
	private IEnumerator FadeModel(float fromAlpha, float toAlpha)
	{
		Color renderColor = Color.white;
		
		float duration = 0.5f;
		float time = 0;
		
		while (time < duration)
		{
			time += Time.deltaTime;
			if (time > duration)
				time = duration;
			
			float progress = time / duration;
			float alpha = Mathf.Lerp(fromAlpha, toAlpha, progress);
			
			if (characterMeshRenderer != null)
			{
				renderColor = characterMeshRenderer.material.color;
				renderColor.a = alpha;
				characterMeshRenderer.material.color = renderColor;
			}
			
			yield return 0;
		}
		
		// A fade that starts near 0 means the shop is closing, so play resumes. Any other start
		// value means it is opening, so enemies, waves and controls are paused. Both paths grant
		// invincibilityTime seconds of protection.
		if (fromAlpha < 0.1f)
		{
			EnemyController.Instance.ResumeEnemies();
			GameObject.Find("WaveController").GetComponent<WaveController>().isPaused = false;
			isPaused = false;
			
			GetComponent<PlayerControls>().enabled = true;
			
			isShowingUpgradeMenu = false;
			StartTemporaryInvincibility();
		}
		else
		{
			StartTemporaryInvincibility();
			
			EnemyController.Instance.PauseEnemies();
			GetComponent<PlayerControls>().enabled = false;
			GameObject.Find("WaveController").GetComponent<WaveController>().isPaused = true;
			isShowingUpgradeMenu = true;
			isPaused = true;
		}
		
		if (characterMeshRenderer != null)
		{
			renderColor = characterMeshRenderer.material.color;
			renderColor.a = toAlpha;
			characterMeshRenderer.material.color = renderColor;
			
			// At alpha 0 the model is hidden. Showing it again also calls ActivateCorrectWeapon to
			// restore the weapon.
			if (toAlpha == 0)
			{
				characterMeshRenderer.gameObject.SetActive(false);
			}
			else
			{
				characterMeshRenderer.gameObject.SetActive(true);
				weaponSelector.ActivateCorrectWeapon();
			}
		}
	}

	public void TakeDamage()
	{
		// Hits are ignored when the player is already at 0 HP or invincible.
		if (currentHitpoints <= 0)
		{
			return;
		}
		
		if (invincible)
		{
			return;
		}
		
		System.Random rndImpact = new System.Random((int) Time.realtimeSinceStartup);
		
		int soundIndex = rndImpact.Next(0, impactSounds.Length);
		audio.clip = impactSounds[soundIndex];
		audio.loop = false;
		audio.Play();
		
		currentHitpoints--;
		
		Debug.Log(String.Format("Player took damage: {0} HP left", currentHitpoints));
		
		// Example: at 3 HP a hit leaves 2 HP, plays the hit particles and starts invincibility. At
		// 1 HP a hit leaves 0 HP, plays the death particles and calls OnDeath.
		if (currentHitpoints <= 0)
		{
			PlayParticleEffect(deathParticleSystemPrefab);
			OnDeath();
		}
		else
		{
			PlayParticleEffect(hitParticleSystemPrefab);
			StartTemporaryInvincibility();
		}
	}
	
	private void DelayLoadLevel()
	{
		// The player survives loads through DontDestroyOnLoad, so it is destroyed here before
		// BlockCity is loaded.
		Destroy(gameObject);
		Application.LoadLevel("BlockCity");
	}
	
	public bool IsDeath()
	{
		PlayerControls controls = GetComponent<PlayerControls>();
		return controls.currentState == PlayerControls.GameState.STATE_GAMEOVER;
	}

	private void OnDeath()
	{
		Debug.Log("Dead :(");
		
		// Clears held axes, so input does not keep acting after death.
		Input.ResetInputAxes();
		
		PlayerControls controls = GetComponent<PlayerControls>();
		
		StartCoroutine(FallDeath());
		
		// IsDeath reads this state from PlayerControls.
		controls.currentState = PlayerControls.GameState.STATE_GAMEOVER;
		
		specials.Clear();
		removeSpecial.Clear();
		
		SaveHighscore();

		GameObject.Find("WaveController").GetComponent<WaveController>().isPaused = true;
		isPaused = true;
	}
	
	/// <summary>
	/// Keeps the score as the high score when it beats the saved one, and sends it to the page.
	/// </summary>
	public void SaveHighscore()
	{
		// GetInt returns 0 when no score has been saved yet, so the first positive score becomes
		// the high score.
		int highscore = PlayerPrefs.GetInt("score");
		
		if (score > highscore)
		{
			PlayerPrefs.SetInt("score", score);
			PlayerPrefs.Save();
			hasHighscore = true;
		}
		
		// Any positive score is submitted, whether or not it beat the saved one.
		if (score > 0)
		{
			Kongregate.SubmitScore(score);
		}
	}
	
	private IEnumerator FallDeath()
	{
		float rotRate = -7;
		float translate = 0;
	
		// Tilts the player 7 degrees about its local x axis each physics step until the pitch read
		// from eulerAngles lies between 45 and 270.
		while (transform.rotation.eulerAngles.x < 45 || transform.rotation.eulerAngles.x > 270)
		{
			transform.localRotation *= Quaternion.AngleAxis(rotRate, Vector3.right);
			transform.Translate(0, -translate, 0);
			yield return new WaitForFixedUpdate();
		}
		
		yield return null;
	}
	
	private void StartTemporaryInvincibility()
	{
		invincible = true;
		// Schedules the end by name through Invoke, so the method name must match
		// StopTemporaryInvincibility.
		Invoke("StopTemporaryInvincibility", invincibilityTime);
		Debug.Log("StartTemporaryInvincibility: " + Time.realtimeSinceStartup);
	}
	
	private void StopTemporaryInvincibility()
	{
		invincible = false;
		Debug.Log("StopTemporaryInvincibility: " + Time.realtimeSinceStartup);
	}

	private void OnTriggerEnter(Collider collider)
	{
		// The trigger collider must be named UpgradeTrigger and have the UpgradeVan on its parent.
		if (collider.name == "UpgradeTrigger")
		{
			localUpgradeVan = collider.transform.parent.GetComponent<UpgradeVan>();
		}
	}
	
	private void OnTriggerExit(Collider collider)
	{
		if (collider.name == "UpgradeTrigger")
		{
			// Leaving the van clears it and closes the shop if the camera is still on it.
			localUpgradeVan = null;
			if (!cameraFollower.IsLookingAtPlayer) {
				HideUpgradeTruck();
			}
		}
	}
	
	public void AwardPoints(int points)
	{
        // Example with multiplierActivateKill 3: awards each less than 2 s apart count 1, 2, 3.
        // The third raises the multiplier to 2, so 100 points give 200, and each further quick
        // award adds 1 up to maxScoreMultiplier.
        if (multiplierTimer < multiplierTime) {
            multiplierKilled++;
            if (scoreMultiplier < maxScoreMultiplier && multiplierKilled >= multiplierActivateKill) {
                scoreMultiplier++;
            }
        }
        multiplierTimer = 0;
		score += points * scoreMultiplier;
	}

	private void PlayParticleEffect(ParticleSystem particleSystem)
	{
		// Spawns the effect at the player, points it upward and shifts it 1 unit along its local y
		// axis. It is destroyed after its duration, and the hit light is set to 4.
		ParticleSystem particleSystemInstance = (ParticleSystem)Instantiate(particleSystem, transform.position, transform.rotation);
		
		particleSystemInstance.transform.forward = Vector3.up;
		particleSystemInstance.transform.Translate(new Vector3(0, 1, 0));
		
		particleSystemInstance.Play();
		Destroy(particleSystemInstance.gameObject, particleSystemInstance.duration);
		
		hitLight.intensity = 4;
	}
	
	public void OnPickupGrabbed()
	{
		// Gives 0 to 99. Values below 90 (90%) award 10000 points, which the multiplier does not
		// affect.
		int chance = UnityEngine.Random.Range(0, 100);
		GameHUD gui = gameObject.GetComponent<PlayerControls>().gameHUD;
		if (chance < 90)
		{
			score += 10000;
			
			gui.DisplayMessage(transform.position + new Vector3(0, 1, 0), "10.000pts");
		}
		else
		{
			// Otherwise max hitpoints rise by 1 up to 4, and current hitpoints rise by 1 with a
			// fixed cap of 4 rather than maxHitpoints.
			if (maxHitpoints < 4)
			{
				maxHitpoints++;
			}
			
			currentHitpoints++;
			
			if (currentHitpoints > 4)
			{
				currentHitpoints = 4;
			}
			
			gui.DisplayMessage(transform.position + new Vector3(0, 1, 0), "Health");
		}
	}

    /// <summary>
    /// Seconds since the last AwardPoints call. It advances only while not paused.
    /// </summary>
    private float multiplierTimer = 0;
    /// <summary>
    /// Count of consecutive awards each less than multiplierTime apart.
    /// </summary>
    private int multiplierKilled = 0;

    private bool usingGamepad;

    /// <summary>
    /// Vertical and horizontal raw axis values from the previous frame.
    /// </summary>
    private float lastV;

    private float lastH;

}
