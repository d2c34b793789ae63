using UnityEngine;
using System.Collections;

/// <summary>
/// The player's input: walks through the CharacterController, aims at the mouse or along the walk,
/// fires and switches guns, and shows the fades and the game over and end screens.
/// </summary>
public class PlayerControls : MonoBehaviour
{
	public enum GameState
	{
		STATE_PLAYING,
		STATE_GAMEOVER,
		STATE_GAMEEND
	}

	public GameHUD gameHUD;
	public GameState currentState = GameState.STATE_PLAYING;

	public float walkSpeed = 6f;
	public float dmgMultiplier = 1f;
	public float speedMultiplier = 1f;

	private Player player;
	private CharacterController characterController;
	private WeaponsSelector weaponSelector;
	private Vector3 lastMousePosition;

	// Full-screen black fade drawn over everything
	private Texture2D fadeTexture;
	private float fadeAlpha = 0f;

	private void Start()
	{
		player = GetComponent<Player>();
		characterController = GetComponent<CharacterController>();
		weaponSelector = GetComponentInChildren<WeaponsSelector>();
		lastMousePosition = Input.mousePosition;

		fadeTexture = new Texture2D(1, 1);
		fadeTexture.name = "fade";
		fadeTexture.SetPixel(0, 0, Color.black);
		fadeTexture.Apply();

		// Play starts: the HUD shows the score and life blocks, the truck hint comes later.
		gameHUD.currentPlayer = player;
		gameHUD.IsVisible = true;
		gameHUD.ShowTruckMsg();

		// The start level's waves wait for this call.
		if (LevelController.Instance.IsStartLevel())
		{
			GameObject waveController = GameObject.Find("WaveController");
			if (waveController != null)
			{
				waveController.GetComponent<WaveController>().StartSpawning();
			}
		}
	}

	private void Update()
	{
		if (currentState != GameState.STATE_PLAYING)
		{
			// Fire restarts the game once it is over.
			if (Input.GetButtonDown("Fire1"))
			{
				SendMessage("DelayLoadLevel");
			}
			return;
		}

		float h = Input.GetAxis("Horizontal");
		float v = Input.GetAxis("Vertical");
		Vector3 walk = new Vector3(h, 0, v);
		if (walk.sqrMagnitude > 1)
		{
			walk.Normalize();
		}
		characterController.Move(walk * walkSpeed * speedMultiplier * Time.deltaTime);

		// Face the point on the ground under the mouse after it moved, else the walking direction.
		if (Input.mousePosition != lastMousePosition && Camera.main != null)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (ray.direction.y < -0.001f)
			{
				Vector3 ground = ray.GetPoint((transform.position.y - ray.origin.y) / ray.direction.y);
				transform.LookAt(new Vector3(ground.x, transform.position.y, ground.z));
			}
		}
		else if (walk.sqrMagnitude > 0.01f)
		{
			transform.rotation = Quaternion.LookRotation(walk);
		}
		lastMousePosition = Input.mousePosition;

		if (Input.GetButton("Fire1") || Input.GetAxis("Fire1") < -0.5f)
		{
			weaponSelector.FireWeapon(dmgMultiplier);
		}

		float wheel = Input.GetAxis("Mouse ScrollWheel");
		if (wheel > 0)
		{
			weaponSelector.NextWeapon();
		}
		else if (wheel < 0)
		{
			weaponSelector.PrevWeapon();
		}
	}

	public void FadeOut(float seconds)
	{
		StartCoroutine(Fade(0, 1, seconds));
	}

	public void FadeIn(float seconds)
	{
		StartCoroutine(Fade(1, 0, seconds));
	}

	private IEnumerator Fade(float from, float to, float seconds)
	{
		for (float t = 0; t < 1; t += Time.deltaTime / seconds)
		{
			fadeAlpha = Mathf.Lerp(from, to, t);
			yield return null;
		}
		fadeAlpha = to;
	}

	/// <summary>
	/// Called when the final level's waves are all done.
	/// </summary>
	public void EndGame()
	{
		currentState = GameState.STATE_GAMEEND;
		player.SaveHighscore();
	}

	private void OnGUI()
	{
		if (fadeAlpha > 0)
		{
			GUI.color = new Color(0, 0, 0, fadeAlpha);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
			GUI.color = Color.white;
		}

		if (currentState == GameState.STATE_PLAYING)
		{
			return;
		}

		GUIStyle style = new GUIStyle(gameHUD.HUDSkin.GetStyle("HUDStyle"));
		style.alignment = TextAnchor.MiddleCenter;
		float x = Screen.width / 2 - 200;
		float y = Screen.height / 2 - 96;

		GUI.Label(new Rect(x, y, 400, 32), (currentState == GameState.STATE_GAMEOVER) ? "GAME OVER" : "THE END", style);
		GUI.Label(new Rect(x, y + 40, 400, 32), "SCORE: " + player.Score, style);
		if (player.hasHighscore)
		{
			GUI.Label(new Rect(x, y + 80, 400, 32), "NEW HIGHSCORE!", style);
		}
		else
		{
			GUI.Label(new Rect(x, y + 80, 400, 32), "HIGHSCORE: " + PlayerPrefs.GetInt("score"), style);
		}
		GUI.Label(new Rect(x, y + 120, 400, 32), "Press fire to play again", style);
	}
}
