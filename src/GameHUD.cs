/*
 * Draws the in-game heads-up display with Unity's immediate-mode GUI and runs a small menu state
 * machine that can stop game time. Update reads keys and the vertical axis to move between normal
 * play, a pause screen and a quit prompt, and sets Time.timeScale to zero outside normal play.
 * OnGUI, only while IsVisible is set, draws the screen that matches that state. In normal play
 * DrawHUD shows the score, a block lifebar, icons for special abilities and the weapon, and
 * floating texts that other code queues through DisplayScore, DisplayMessage and DisplayDamage. A
 * truck hint fades in and out through coroutines that share fadeAlpha with DrawHUD, and Start must
 * run before any drawing or queuing because it creates the lists and texture they use.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameHUD : MonoBehaviour
{
    /// <summary>
    /// Chooses what OnGUI draws and whether Update keeps time running; only NormalMenu leaves
    /// Time.timeScale at 1.
    /// </summary>
    private enum MenuState
    {
        NormalMenu,
        PauseMenu,
        EscapeMenu
    }

    /// <summary>
    /// Alpha of the truck hint text, written by Fade and read by DrawHUD; 0 leaves the hint
    /// invisible though it is still drawn.
    /// </summary>
    private float fadeAlpha;
    
    /// <summary>
    /// DrawLifebar divides and takes the remainder by this, so it must be above zero.
    /// </summary>
    public int LifeBlockPerRow;
    public Color HealthColor;

    public bool IsVisible;
    /// <summary>
    /// Once true, ShowTruckMsg, DoTruckMessage and HideTruckMsg no longer start any fade.
    /// </summary>
    public bool foundTruck;

    private Rect HUDHealthScoreRect;
    /// <summary>
    /// Scratch rect that SetRect overwrites before each element is drawn, so every draw must set it
    /// first.
    /// </summary>
    private Rect HUDElementRect;
    private Texture2D blankTexture;
    public GUISkin HUDSkin;
    private List<HUDStatistic> damageDisplays;
    private float damageDisplayTime;
    private List<HUDStatistic> scoreDisplays;
    private float scoreDisplayTime;

    private MenuState menuState = MenuState.NormalMenu;
    /// <summary>
    /// 0 selects YES (quit), 1 selects NO (back to play).
    /// </summary>
    private int escapeSelection = 0;
    /// <summary>
    /// Edge flags so a held stick moves the selection once per push rather than once per frame.
    /// </summary>
    private bool verticalUpPressed;
    private bool verticalDownPressed;

    public Player currentPlayer { get; set; }

    /// <summary>
    /// Margins of 5% of the screen; DrawHUD recomputes them each call so they follow resolution
    /// changes. For 1920x1080: left 96, top 54, right 1824, bottom 1026.
    /// </summary>
    private int leftScreenOffset = (int) (Screen.width*0.05f),
                topScreenOffset = (int) (Screen.height*0.05f),
                bottomScreenOffset = (int) (Screen.height - Screen.height*0.05f),
                rightScreenOffset = (int) (Screen.width - Screen.width*0.05f);

    void Start()
    {
        IsVisible = false;
        fadeAlpha = 0f;
        // A 1x1 white texture that GUI.DrawTexture stretches into solid lifebar blocks; point
        // filtering keeps their edges hard.
        blankTexture = new Texture2D(1, 1);
        blankTexture.SetPixel(0, 0, Color.white);
        blankTexture.filterMode = FilterMode.Point;
        blankTexture.Apply();

        int height = 128, width = 196;
        // Built once from the margins at Start, so unlike the margins it does not follow later
        // screen resizes.
        HUDHealthScoreRect = new Rect(leftScreenOffset, topScreenOffset, width, height);
        HUDElementRect = new Rect();

        damageDisplays = new List<HUDStatistic>();
        damageDisplayTime = 2f;

        scoreDisplays = new List<HUDStatistic>();
        scoreDisplayTime = 2f;
    }

    void OnLevelWasLoaded(int level)
    {
        fadeAlpha = 0f;
    }
    private delegate void FadeHandler();

	public void ShowTruckMsg()
	{
		// Each call made before the truck is found starts another timer coroutine, and each of
		// them can fade the hint in.
		if ( false == foundTruck )
		{
			StartCoroutine( DoTruckMessage() );
		}
	}


	IEnumerator DoTruckMessage()
	{
		float timer = 0;
		float time = 10; //sec
		// Counts scaled time, so while a menu holds Time.timeScale at 0 the delta is zero and
		// paused time does not count toward the 10 seconds.
		while( timer <= time )
		{
			timer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}		
		// Found meanwhile: the hint stays hidden.
		if( false == foundTruck )
		{
			StartCoroutine( Fade(0, 1, 2.0f) );
		}
	}
	
	public void HideTruckMsg()
	{
		if( false == foundTruck )
		{
			// The flag is set right away, so a DoTruckMessage still waiting will skip its fade-in
			// when its time is up.
			StartCoroutine( Fade(1, 0, 3.0f) );
			foundTruck = true;
		}
	}

    void Update()
    {
        if (menuState == MenuState.NormalMenu)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                menuState = MenuState.EscapeMenu;
                // The prompt always opens on YES, and the flags are cleared so a stick already
                // held does not count as a fresh push.
                escapeSelection = 0;
                verticalUpPressed = verticalDownPressed = false;
            }

            if (Input.GetButtonDown("Pause"))
            {
                menuState = MenuState.PauseMenu;
            }
        }
        else if (menuState == MenuState.EscapeMenu)
        {
            // Escape in the frame that opened the prompt does not close it at once, because that
            // frame took the NormalMenu branch.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                menuState = MenuState.NormalMenu;
            }

            if (Input.GetAxisRaw("Vertical") > 0.5f)
            {
                if (!verticalUpPressed)
                {
                    // With two entries both steps just toggle between 0 and 1; the +2 keeps the
                    // left operand non-negative, since C# % keeps the sign of the dividend (-1 % 2
                    // is -1).
                    escapeSelection = (escapeSelection + 1) % 2;
                    verticalUpPressed = true;
                }
            }
            else if (Input.GetAxisRaw("Vertical") < -0.5f)
            {
                if (!verticalDownPressed)
                {
                    escapeSelection = (escapeSelection - 1 + 2) % 2;
                    verticalDownPressed = true;
                }
            }
            else
            {
                // Only a return of the axis inside ±0.5 re-arms both directions.
                verticalUpPressed = verticalDownPressed = false;
            }

            // Mouse clicks on the buttons are not read in DrawExitMenu; confirming happens only
            // here, after hovering or the axis has set the selection.
            if (Input.GetButtonDown("Fire1") || Input.GetKeyDown(KeyCode.Return))
            {
                switch (escapeSelection)
                {
                    case 0:
                        Application.Quit();
                        break;
                    case 1:
                        menuState = MenuState.NormalMenu;
                        break;
                }
            }
        }
        else if (menuState == MenuState.PauseMenu)
        {
            if (Input.GetButtonDown("Pause"))
            {
                menuState = MenuState.NormalMenu;
            }
        }

        // A zero time scale makes Time.deltaTime zero, which also halts Fade, DoTruckMessage and
        // the ageing of floating texts.
        Time.timeScale = (menuState == MenuState.NormalMenu) ? 1f : 0f;
    }

    /// <summary>
    /// Needs currentPlayer to be set, since the score, lifebar, specials and weapon are all read
    /// from it.
    /// </summary>
    void DrawHUD()
    {
        leftScreenOffset = (int)(Screen.width * 0.05f);
        topScreenOffset = (int)(Screen.height * 0.05f);
        bottomScreenOffset = (int)(Screen.height - Screen.height * 0.05f);
        rightScreenOffset = (int)(Screen.width - Screen.width * 0.05f);

        DrawScoreDisplays();
        DrawDamageDisplays();

        // Inside the group, coordinates are relative to its corner, which is why DrawLifebar and
        // DrawCharSpecials use small local values.
        GUI.BeginGroup(HUDHealthScoreRect);

        SetRect(ref HUDElementRect, 0, 0, HUDHealthScoreRect.width, 32);
        GUI.Label(HUDElementRect, currentPlayer.Score.ToString(), HUDSkin.GetStyle("HUDStyle"));

        DrawLifebar();
        DrawCharSpecials();
        GUI.EndGroup();

        DrawSkillSpecials();
        DrawFlashLightSpecials();

        Texture2D currentWeaponIcon = null;

        if (currentPlayer.GetCurrentWeapon() != null)
        {
            currentWeaponIcon = currentPlayer.GetCurrentWeapon().weaponIcon;
        }

            if (currentWeaponIcon)
            {
                // The icon is right-aligned at the right margin and drawn at its own pixel size.
                SetRect(ref HUDElementRect, rightScreenOffset - currentWeaponIcon.width, topScreenOffset, currentWeaponIcon.width, currentWeaponIcon.height);
                GUI.DrawTexture(HUDElementRect, currentWeaponIcon);
            }

#region Find the truck
        // The box is 64 high with its top 32 above the bottom margin, so it sits half past the
        // margin.
        SetRect(ref HUDElementRect, rightScreenOffset - 412, bottomScreenOffset - 32, 412, 64);
        GUIStyle hudStyle = HUDSkin.GetStyle("HUDStyle");
        // GetStyle hands back the skin's own style, so the font size and colour are changed only
        // for this label and restored afterwards; otherwise the score label would pick them up.
        int oldFontSize = hudStyle.fontSize;
        hudStyle.fontSize = 16;
        Color oldFontColor = hudStyle.normal.textColor;
        Color newColor = Color.white;
        newColor.a = fadeAlpha;
        hudStyle.normal.textColor = newColor;
        GUI.Label(HUDElementRect, "Find the police truck to upgrade your weapon.\nLook for the blue lights!", HUDSkin.GetStyle("HUDStyle"));
        hudStyle.fontSize = oldFontSize;
        hudStyle.normal.textColor = oldFontColor;
#endregion		
    }

    void DrawPause()
    {
        // Uses the health group's width but absolute screen coordinates, since no group is open
        // here.
        SetRect(ref HUDElementRect, 0, 0, HUDHealthScoreRect.width, 32);
        GUI.Label(HUDElementRect, "PAUSE", HUDSkin.GetStyle("HUDStyle"));
    }

    void DrawExitMenu()
    {
        // Copies are made so the centring and highlight colour do not leak into the shared skin
        // style.
        GUIStyle normalStyle = new GUIStyle(HUDSkin.GetStyle("HUDStyle"));
        normalStyle.alignment = TextAnchor.MiddleCenter;

        GUIStyle selectedStyle = new GUIStyle(normalStyle);
        selectedStyle.normal.textColor = Color.white;

        // Three 200x32 rows centred horizontally; on 1920x1080 they start at x 860 and y 508, 540
        // and 572.
        SetRect(ref HUDElementRect, Screen.width / 2 - 100, Screen.height / 2 - 32, 200, 32);
        GUI.Label(HUDElementRect, "QUIT GAME", normalStyle);

        SetRect(ref HUDElementRect, Screen.width / 2 - 100, Screen.height / 2, 200, 32);
        GUI.Button(HUDElementRect, "YES", (escapeSelection == 0) ? selectedStyle : normalStyle);
        // Hovering over a button only moves the selection, keeping mouse and axis input on the
        // same escapeSelection.
        if (HUDElementRect.Contains(Event.current.mousePosition))
        {
            escapeSelection = 0;
        }

        SetRect(ref HUDElementRect, Screen.width / 2 - 100, Screen.height / 2 + 32, 200, 32);
        GUI.Button(HUDElementRect, "NO", (escapeSelection == 1) ? selectedStyle : normalStyle);
        if (HUDElementRect.Contains(Event.current.mousePosition))
        {
            escapeSelection = 1;
        }
    }


    /// <summary>
    /// Unity calls this for several events a frame, which is why the timers below advance only on
    /// the repaint event.
    /// </summary>
    void OnGUI()
    {
        if (IsVisible)
        {
            switch (menuState)
            {
                case(MenuState.NormalMenu):
                    DrawHUD();
                    break;

                case (MenuState.PauseMenu):
                    DrawPause();
                    break;

                case (MenuState.EscapeMenu):
                    DrawExitMenu();
                    break;
            }
        }
    }

    

    /// <summary>
    /// Blink countdown per special, keyed by specialName, so specials that share a name share one
    /// timer.
    /// </summary>
    private Dictionary<string, float> _specialBlinkTime = new Dictionary<string, float>();
    public float specialsBlinkWhenLessTimeLeftThan = 2f;
    public float specialsBlinkInterval = 0.25f;

    /// <summary>
    /// Returns true during the hidden half of a blink once a limited special's TimeLeft drops below
    /// the threshold. With defaults 2 and 0.25 the timer starts at 0.125: the icon shows while it
    /// is above 0, hides while it is at or below 0, and goes back to 0.125 once it passes -0.125,
    /// so it is about 0.125 s on and 0.125 s off.
    /// </summary>
    private bool IsSpecialBlinkedOut(AdvancedSpecial special)
    {
        if (special.HasLimitedDuration)
        {
            if (special.TimeLeft >= specialsBlinkWhenLessTimeLeftThan)
            {
                // While above the threshold it stores the time left before blinking, which is near
                // zero just as the threshold is crossed, so blinking starts from there.
                _specialBlinkTime[special.specialName] = special.TimeLeft - specialsBlinkWhenLessTimeLeftThan;
            }
            else 
            {
                if(!_specialBlinkTime.ContainsKey(special.specialName))
                {
                    _specialBlinkTime[special.specialName] = specialsBlinkInterval / 2;
                }

                // Only the repaint pass takes time off, so layout and input passes in the same
                // frame do not speed up the blink.
                if (Event.current.type == EventType.Repaint)
                {
                    _specialBlinkTime[special.specialName] -= Time.deltaTime;
                }

                bool blinkedOut = _specialBlinkTime[special.specialName] <= 0;

                
                if(_specialBlinkTime[special.specialName] < -specialsBlinkInterval/2)
                {
                    _specialBlinkTime[special.specialName] = specialsBlinkInterval / 2;
                }
                
                return blinkedOut;
            }
        }

        return false;
    }    

    /// <summary>
    /// Icons line up right to left from the right margin, in a 64-pixel band below the weapon icon
    /// and aligned to its bottom. The offset grows before each icon is placed, so the first icon
    /// ends 16 pixels inside the margin, and a blinked-out icon takes no slot, which moves the
    /// others over.
    /// </summary>
    void DrawSkillSpecials()
    {
        int offset = 0;

        foreach (AdvancedSpecial special in currentPlayer.specials)
        {
            if (special.specialName == "Search Light" || special.specialName == "Light Shield")
            {
                if (IsSpecialBlinkedOut(special))
                    continue;

                Texture2D specialIcon = special.icon;
                offset += specialIcon.width + 16;
                SetRect(ref HUDElementRect, rightScreenOffset - offset, topScreenOffset + 48 + (64 - specialIcon.height), specialIcon.width, specialIcon.height);
                GUI.DrawTexture(HUDElementRect, specialIcon);
            }
        }
    }

    /// <summary>
    /// Icons line up left to right at y 68 inside the health group with 8 pixels between them;
    /// blinked-out icons give up their slot in the same way.
    /// </summary>
    void DrawCharSpecials()
    {
        int offset = 0;

        foreach (AdvancedSpecial special in currentPlayer.specials)
        {
            if (special.specialName == "Health"
                || special.specialName == "Movement"
                || special.specialName == "Damage")
            {
                if (IsSpecialBlinkedOut(special))
                    continue;

                Texture2D specialIcon = special.icon;
                SetRect(ref HUDElementRect, offset, 68, specialIcon.width, specialIcon.height);
                GUI.DrawTexture(HUDElementRect, specialIcon);
                offset += specialIcon.width + 8;
            }
        }
    }

    void DrawFlashLightSpecials()
    {
    }

    /// <summary>
    /// Rect is a struct, so it is taken by ref to change the caller's field in place.
    /// </summary>
    void SetRect(ref Rect dest, float x, float y, float width, float height)
    {
        dest.x = x;
        dest.y = y;
        dest.width = width;
        dest.height = height;
    }

    /// <summary>
    /// Lays out one slot per maximum hitpoint, row by row. With 5 blocks per row, slot i = 7 is in
    /// row 1, column 2: x = 2 + 2*27 = 56, y = 8 + 2*27 = 62. Rows are counted from 1, so the first
    /// row starts at y 35, below the 32-high score label.
    /// </summary>
    void DrawLifebar()
    {
        int blockWidth = 24, blockHeight = 24, blockSpacing = 3;
        int currentRow = 0, currentColumn = 0;
        for (int i = 0; i < currentPlayer.MaxHitpoints; i++)
        {
            currentRow = (i / LifeBlockPerRow);
            currentColumn = i % LifeBlockPerRow;
            int x = 2 + currentColumn * (blockWidth + blockSpacing);
            int y = 8 + (currentRow + 1) * (blockHeight + blockSpacing);
            SetRect(ref HUDElementRect, x, y, blockWidth, blockHeight);
            
            // Only full hitpoints are filled; with 3 current, slots 0 to 2 are drawn and the rest
            // stay empty.
            if(i + 1 > currentPlayer.CurrentHitpoints)
            {
                continue;
            }
            GUI.DrawTexture(HUDElementRect, blankTexture);
        }

        GUI.color = Color.white;
    }

    /// <summary>
    /// Ages each queued score text, draws it at the screen point of its world position, then drops
    /// the expired ones. The finally block puts GUI.color and GUI.matrix back even if drawing
    /// throws, while the skin label changes are restored inside the try.
    /// </summary>
    void DrawScoreDisplays()
    {
        Color oldColor = GUI.color;
        Matrix4x4 oldMatrix = GUI.matrix;
        try
        {
            // OnGUI runs for several events a frame; time passes on the repaint one only.
            float deltaTime = (Event.current.type == EventType.Repaint) ? Time.deltaTime : 0f;
            Color oldLabelColor = HUDSkin.label.normal.textColor;
            HUDSkin.label.normal.textColor = HUDSkin.GetStyle("HUDStyle").normal.textColor;
            TextAnchor oldTextAnchor = HUDSkin.label.alignment;
            HUDSkin.label.alignment = TextAnchor.MiddleLeft;
            int oldFontSize = HUDSkin.label.fontSize;
            HUDSkin.label.fontSize += 8;

            Vector3 drawPos;

            foreach (HUDStatistic scoreDisplay in scoreDisplays)
            {
                scoreDisplay.TimeLeft -= deltaTime;
                drawPos = Camera.mainCamera.WorldToScreenPoint(scoreDisplay.CurrentPosition);
                // WorldToScreenPoint counts y up from the bottom, while GUI counts y down from the
                // top, hence the flip.
                drawPos.y = Screen.height - drawPos.y;

                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, scoreDisplay.CurrentAlpha);
                // The matrix moves the origin to the projected point and scales by CurrentScale,
                // so the label rect at (0,0) lands on the point.
                GUI.matrix = Matrix4x4.TRS(new Vector3(drawPos.x, drawPos.y, 0), Quaternion.identity, new Vector3(scoreDisplay.CurrentScale, scoreDisplay.CurrentScale, 1));
                GUI.Label(new Rect(0, 0, 200, 50), scoreDisplay.Text, HUDSkin.label);
            }

            HUDSkin.label.fontSize = oldFontSize;
            HUDSkin.label.alignment = oldTextAnchor;
            HUDSkin.label.normal.textColor = oldLabelColor;
            // The list is rebuilt after the loop, since removing items inside the foreach would
            // throw.
            scoreDisplays = scoreDisplays.Where(scoreDisplay => scoreDisplay.TimeLeft > 0).ToList<HUDStatistic>();
        }
        finally
        {
            GUI.color = oldColor;
            GUI.matrix = oldMatrix;
        }
    }
    void DrawDamageDisplays()
    {
        Color oldColor = GUI.color;
        Matrix4x4 oldMatrix = GUI.matrix;
        try
        {
            // OnGUI runs for several events a frame; time passes on the repaint one only.
            float deltaTime = (Event.current.type == EventType.Repaint) ? Time.deltaTime : 0f;
            TextAnchor oldTextAnchor = HUDSkin.label.alignment;
            HUDSkin.label.alignment = TextAnchor.MiddleLeft;
            int oldFontSize = HUDSkin.label.fontSize;
            // Damage text is 6 points smaller and keeps the label's own colour, unlike score text.
            HUDSkin.label.fontSize -= 6;

            Vector3 drawPos;

            foreach (HUDStatistic damageDisplay in damageDisplays)
            {
                damageDisplay.TimeLeft -= deltaTime;
                // Places the text by CurrentPosArch, where score texts use CurrentPosition.
                drawPos = Camera.mainCamera.WorldToScreenPoint(damageDisplay.CurrentPosArch);
                drawPos.y = Screen.height - drawPos.y;

                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, damageDisplay.CurrentAlpha);
                GUI.matrix = Matrix4x4.TRS(new Vector3(drawPos.x, drawPos.y, 0), Quaternion.identity, new Vector3(damageDisplay.CurrentScale, damageDisplay.CurrentScale, 1));
                GUI.Label(new Rect(0, 0, 200, 50), damageDisplay.Text, HUDSkin.label);
            }

            HUDSkin.label.fontSize = oldFontSize;
            HUDSkin.label.alignment = oldTextAnchor;
            damageDisplays = damageDisplays.Where(damageDisplay => damageDisplay.TimeLeft > 0).ToList<HUDStatistic>();
        }
        finally
        {
            GUI.color = oldColor;
            GUI.matrix = oldMatrix;
        }
    }

    /// <summary>
    /// Score 50 with multiplier 3 gives "+50 x3"; a multiplier of 1 or less gives "+50". It lives
    /// scoreDisplayTime + 2, which is 4 seconds after Start.
    /// </summary>
    public void DisplayScore(Vector3 worldPosition, int score, int multiplier)
    {
        string display;

        if (multiplier > 1)
        {
            display = string.Format("+{0} x{1}", score, multiplier);
        }
        else
        {
            display = string.Format("+{0}", score);
        }
        scoreDisplays.Add(new HUDStatistic(worldPosition, display, scoreDisplayTime + 2.0f));
    }

    public void DisplayMessage(Vector3 worldPosition, string message)
    {
        // Messages share the score list and live 3 seconds.
        scoreDisplays.Add(new HUDStatistic(worldPosition, message, scoreDisplayTime + 1.0f));
    }

    public void DisplayDamage(Vector3 worldPosition, int damage)
    {
        // Damage texts live damageDisplayTime, 2 seconds.
        damageDisplays.Add(new HUDStatistic(worldPosition, string.Format("-{0}", damage), damageDisplayTime));
    }

	/// <summary>
	/// Moves t from 0 toward 1 at 1/duration per second of scaled time, one step at the end of each
	/// frame. Over 2 seconds at 60 fps that is about 120 steps. A zero duration gives an infinite
	/// speed in float arithmetic, so the fade ends after one frame.
	/// </summary>
	IEnumerator Fade(float startLevel, float endLevel, float duration, FadeHandler handler = null)
	{
		float speed = 1 / duration;
		float t = 0;
		
		while( t < 1.0f )
		{
			fadeAlpha = Mathf.Lerp( startLevel, endLevel, t );
			yield return new WaitForEndOfFrame();
			t += ( Time.deltaTime * speed );
		}
		// The last step usually stops short of or passes 1, so the end level is set exactly.
		fadeAlpha = endLevel;

        if (handler != null)
        {
            handler();
        }
	}
}
