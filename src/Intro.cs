/*
 * Shows a game logo that fades in, then fades it out and loads the "BlockCity" scene after
 * logoTime seconds or when the left mouse button is released. Update starts the fade-out, OnGUI
 * draws the logo each frame using the shared fadeAlpha, and the inFadeout flag stops the fade-in
 * and keeps Update from starting the fade-out again.
 */
using UnityEngine;
using System.Collections;

public class Intro : MonoBehaviour {
	public Texture2D gameLogo;
	public Texture2D cursor;

	private float fadeTimer = 0f;
	private float fadeTime = 2f;
	private float fadeAlpha = 0f;
	
	private float logoTimer = 0f;
	private float logoTime = 5f;

	private float logoFadeTime = 1f;

	private bool inFadeout = false;

	// Use this for initialization
	void Awake () {
		Cursor.SetCursor(cursor, new Vector2(16f, 16f), CursorMode.ForceSoftware);
		// The timers and both fades advance by Time.deltaTime, so a zero time scale left over from
		// another scene would freeze this screen.
		Time.timeScale = 1;
	}
	void Start () {
		StartCoroutine(Fade(0.0f, 1.0f, logoFadeTime));
	}
	void OnGUI(){
		// Scales the logo to the screen width and centres it vertically, e.g. a 1280 px screen and
		// a 640x200 logo give a ratio of 2: a 1248x400 rectangle 32 px from the left.
		float widthRatio = (float)Screen.width / gameLogo.width;
		Rect logoDimensions = new Rect(32f,
		                               Screen.height / 2 - (gameLogo.height*widthRatio)/2,
		                               gameLogo.width*widthRatio - 32,
		                               gameLogo.height*widthRatio);
		Color lc = Color.white;
		lc.a = fadeAlpha;
		GUI.color = lc;
		GUI.DrawTexture(logoDimensions, gameLogo);
		GUI.color = Color.white;
	}

	void Update(){
		logoTimer += Time.deltaTime;
		if(!inFadeout){
			// FadeToGame sets inFadeout before its first yield, so from the next frame on this
			// block is skipped.
			if(logoTimer > logoTime){
				StartCoroutine(FadeToGame(1.0f, 0.0f, logoFadeTime));
			}
			if(Input.GetMouseButtonUp(0)){
				StartCoroutine(FadeToGame(1.0f, 0.0f, logoFadeTime));	
			}
		}
	}

	
	IEnumerator Fade(float startLevel, float endLevel, float duration){
		float speed = 1f / duration;
		
		// With duration 1, t reaches 1 after about one second; the fade-out to the game ends it.
		for(float t = 0.0f; t < 1.0f && !inFadeout; t += Time.deltaTime * speed){
			fadeAlpha = Mathf.Lerp(startLevel, endLevel, t);
			yield return new WaitForEndOfFrame();
		}
	}
	IEnumerator FadeToGame(float startLevel, float endLevel, float duration){
		inFadeout = true;
		float speed = 1f / duration;
		
		for(float t = 0.0f; t < 1.0f; t += Time.deltaTime * speed){
			fadeAlpha = Mathf.Lerp(startLevel, endLevel, t);
			yield return new WaitForEndOfFrame();
		}
		// Runs only once alpha has reached about zero, so the scene switch follows a fully faded
		// logo.
		Application.LoadLevel("BlockCity");
	}
}
