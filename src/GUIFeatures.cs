/*
 * Shows a paged gallery of skinned immediate-mode GUI controls, one page per entry in screenTitle.
 * OnGUI first draws the current page's controls around that page's offset, under a matrix centred
 * on the screen and rotated by matrixAngle. It then switches to an unrotated centred matrix for
 * the panels, title, Prev/Next buttons, page dots and frame bars. Update rebuilds both matrices
 * when the angle or screen width changes. PageChange resets per-page state after navigation
 * changes currentScreen.
 */
using UnityEngine;

public class GUIFeatures : MonoBehaviour {
	public GUISkin mySkin;
	public GUIStyle myStyle;
	public Texture2D logo;
	public Texture2D frame;
	/// <summary>
	/// Only used when no frame texture is assigned, to fill the 1×1 fallback texture built in
	/// Awake.
	/// </summary>
	public 	Color frameColor = new Color (0.1f, 0.1f, 0.1f, 1);
	public	float matrixAngle;
	/// <summary>
	/// Values from the last rebuild, compared in Update to detect changes.
	/// </summary>
	float prevMatrixAngle;
	int prevScreenWidth;	
	public Texture2D[] bgImgs = new Texture2D[0];
	
	/// <summary>
	/// Both matrices move the origin to the screen centre, so GUI coordinates here are measured
	/// from the middle of the screen.
	/// </summary>
	public 	Matrix4x4 matrix = Matrix4x4.identity;
	public 	Matrix4x4 overlayMatrix = Matrix4x4.identity;
	/// <summary>
	/// Awake replaces this with zero vectors, one per title, and it is indexed by currentScreen.
	/// </summary>
	public Vector2[] screenOffset = new Vector2[0];
	public string[] screenTitle = new string[0];

	/// <summary>
	/// Pages 0–7 have content. The index must stay below screenTitle.Length, which the Prev/Next
	/// buttons keep.
	/// </summary>
	public int currentScreen = 0;
	public float onOffSlider2 = 1;
		
	public bool checkbox = true;
	public bool radiobutton = true;
	public float soundSlider = 0.5f;
	public float musicSlider = 0.3f;
	public float unnamedSlider = 0.75f;
	public float namedSlider = 0.35f;
	public float onOffSlider = 1;
	public string myString = "Username";
	public string myPassword = "Password";
	public Vector2 scrollPosition = Vector2.zero;
	/// <summary>
	/// Relative to the page offset. windowStartRect keeps the initial value so the window can be
	/// reopened at its starting place.
	/// </summary>
	public Rect windowRect = new Rect (-5, -113, 240, 220);
	Rect windowStartRect;
	public bool showWindow = true;
	public bool showPopupWindow = true;
	public int toolbarInt = 0;
	string[] toolbarStrings = new string[] {"Button 1", "Button 2", "Button 3"};
	public float hSlider = 0.333f;
	/// <summary>
	/// Time.time when page 6 was entered, so its slideshow and fade restart from zero.
	/// </summary>
	public float timeOffset = 0;
		
	
	/// <summary>
	/// Recomputed at the top of each OnGUI and also read by PageChange.
	/// </summary>
	public Vector2 offset = Vector2.zero;
	
	
	void Awake() {

		screenOffset = new Vector2[screenTitle.Length];
		RecalculateMatrix();
		windowStartRect = windowRect;
		if (!frame) { 
			// A single pixel is enough, because DrawTexture stretches it into solid bars.
			frame = new Texture2D(1,1);
			Color[] cs = frame.GetPixels();
			for (int i = 0; i < cs.Length; i++) cs[i] = frameColor;
			frame.SetPixels(cs);
			frame.Apply();
		}
	}
	
	
	void Update() {
		// Screen height changes alone do not trigger a rebuild.
		if (matrixAngle != prevMatrixAngle || prevScreenWidth != Screen.width) {
			RecalculateMatrix();
		}
	}
	
	
	void RecalculateMatrix() {
		prevScreenWidth = Screen.width;
		prevMatrixAngle = matrixAngle;
		Quaternion q = Quaternion.identity;
		// The overlay matrix is set while q is still identity, so this line must stay before the
		// rotation is assigned. On an 800×600 screen both matrices translate by (400, 300).
		overlayMatrix.SetTRS(new Vector3(Mathf.Round(Screen.width * 0.5f), Mathf.Round(Screen.height * 0.5f), 0), q, Vector3.one);
		q.eulerAngles = new Vector3(0,0,matrixAngle);
		matrix.SetTRS(new Vector3(Mathf.Round(Screen.width * 0.5f), Mathf.Round(Screen.height * 0.5f), 0), q, Vector3.one);
	}
	
	
	/// <summary>
	/// Runs after Prev/Next change currentScreen. Entering page 3 puts the window back at its start
	/// rect shifted by the page offset, and entering page 6 restarts the slideshow clock.
	/// </summary>
	void PageChange()
	{
		if (currentScreen == 3)
			windowRect = new Rect(offset.x +  windowStartRect.x, offset.y +  windowStartRect.y, windowStartRect.width, windowStartRect.height);
		else if (currentScreen == 6)
			timeOffset = Time.time;
	}
	
	
	void OnGUI () {
					
		GUI.skin = mySkin;
		GUI.matrix = matrix;
		offset = Vector2.zero;
		// Captured so the tint can be restored after page 6 changes its alpha.
		Color col = GUI.color;
		offset = new Vector2(screenOffset[currentScreen].x, screenOffset[currentScreen].y);
		
		if (currentScreen == 0) {
			GUI.DrawTexture(new Rect(offset.x - logo.width * 0.5f, offset.y - logo.height * 0.5f, logo.width, logo.height), logo);
		}
		else if (currentScreen == 1) {
			if (GUI.Button(new Rect(offset.x - 220, offset.y - 98, 140, 28), "Tiny Button", mySkin.GetStyle("ButtonTiny"))) {
				// Moves keyboard focus to the control named MyButton, which SetNextControlName
				// assigns to the following button.
				GUI.FocusControl("MyButton");
			}
			GUI.SetNextControlName("MyButton");
			GUI.Button(new Rect(offset.x - 220 + 150, offset.y - 98, 140, 40), "Button");
			GUI.Button(new Rect(offset.x - 220 + 300, offset.y - 98, 140, 52), "Big Button", mySkin.GetStyle("ButtonBig"));
		
			checkbox = GUI.Toggle(new Rect(offset.x - 220, offset.y -40, 140, 26), checkbox, "Checkbox");
			radiobutton = GUI.Toggle(new Rect(offset.x - 220 + 150, offset.y -40, 170, 26), radiobutton, "Radio Button", mySkin.GetStyle("RadioButton"));
			
			GUI.Label(new Rect(offset.x - 220, offset.y + 2, 215, 42), "Label"); 
			GUI.Label(new Rect(offset.x + 5, offset.y + 2, 215, 42), "SliderLabel", mySkin.GetStyle("SliderLabel")); 
			
			myString = BlackishGUI.TextFieldWithX(new Rect(offset.x - 220, offset.y + 52, 215, 42), myString);
			myPassword = BlackishGUI.PasswordFieldWithX(new Rect(offset.x + 5, offset.y + 52, 215, 42), myPassword);
		}
		else if (currentScreen == 2) {
			onOffSlider = BlackishGUI.OnOffSwitchWithLabel(new Rect(offset.x - 220, offset.y - 98, 215, 42), onOffSlider, "Toggle", mySkin.GetStyle("onOffSlider"), mySkin.GetStyle("onOffSliderThumb"), mySkin.GetStyle("SliderLabel")); 		
			onOffSlider2 = BlackishGUI.OnOffSwitchWithLabel(new Rect(offset.x + 5, offset.y - 98, 215, 42), onOffSlider2, "Toggle", mySkin.GetStyle("onOffSlider"), mySkin.GetStyle("onOffSliderThumb"), mySkin.GetStyle("SliderLabel")); 		
			
			namedSlider = BlackishGUI.HorizontalSliderWithLabel(new Rect(offset.x - 220, offset.y - 48, 440, 42), 150, namedSlider, "Slider", mySkin.GetStyle("musicSlider"), mySkin.GetStyle("onOffSliderThumb"), mySkin.GetStyle("SliderLabel")); 		
			musicSlider = GUI.HorizontalSlider(new Rect(offset.x - 220, offset.y + 2, 440, 42), musicSlider, 0.0f, 1.0f, mySkin.GetStyle("musicSlider"), mySkin.GetStyle("musicSliderThumb"));
			soundSlider = GUI.HorizontalSlider(new Rect(offset.x - 220, offset.y + 52, 440, 42), soundSlider, 0.0f, 1.0f, mySkin.GetStyle("musicSlider"), mySkin.GetStyle("soundSliderThumb"));
		}
		else if (currentScreen == 3) {
			GUI.Box(new Rect(offset.x - 220, offset.y - 98, 215, 190), "Box");
			
			// GUI.Window returns the dragged rect, and storing it keeps the window where the user
			// moved it. DoWindow's close button clears showWindow, which brings back the Show
			// Window button.
			if (showWindow) 
				windowRect = GUI.Window (0, windowRect, DoWindow, "WINDOW");
			else if (GUI.Button(new Rect(offset.x + 35, offset.y - 20, 170, 42), "Show Window")) {
				windowRect = new Rect(offset.x + windowStartRect.x, offset.y + windowStartRect.y, windowStartRect.width, windowStartRect.height);
				showWindow = true;
			}
		}
		else if (currentScreen == 4) {
			if (showPopupWindow)
				GUI.Window (1, new Rect(offset.x - 190, offset.y - 78, 400, 156), DoPopup, "This is a popup window!", mySkin.GetStyle("PopupWindow"));
			else if (GUI.Button(new Rect(offset.x - 85, offset.y - 20, 170, 42), "Open Popup"))
				showPopupWindow = true;
		}
		else if (currentScreen == 5) {
			// Widths swing between 240 and 440. Each following control is phase-shifted by 0.25,
			// so the four rows ripple.
			soundSlider = GUI.HorizontalSlider(new Rect(offset.x - 220, offset.y - 98,  340 - Mathf.Sin(Time.realtimeSinceStartup) * 100, 42), soundSlider, 0.0f, 1.0f, mySkin.GetStyle("musicSlider"), mySkin.GetStyle("soundSliderThumb"));
			onOffSlider = BlackishGUI.OnOffSwitchWithLabel(new Rect(offset.x - 220, offset.y - 48, 340 - Mathf.Sin(Time.realtimeSinceStartup + 0.25f) * 100, 42), onOffSlider, "Toggle", mySkin.GetStyle("onOffSlider"), mySkin.GetStyle("onOffSliderThumb"), mySkin.GetStyle("SliderLabel")); 		
			GUI.Button(new Rect(offset.x - 220, offset.y + 2, 340 - Mathf.Sin(Time.realtimeSinceStartup + 0.5f) * 100, 42), "Button");
			
			myPassword = BlackishGUI.PasswordFieldWithX(new Rect(offset.x - 220, offset.y + 52, 340 - Mathf.Sin(Time.realtimeSinceStartup + 0.75f) * 100, 42), myPassword);
		}
		else if (currentScreen == 6) {
			// One image per 5 s. The index changes when (t × 0.2 − 0.5) crosses a half, i.e. at t
			// = 5, 10, …, and Repeat keeps the rounded index at most Length − 1. bgImgs must not
			// be empty.
			float bgImgOffset = -0.5f + Mathf.Repeat((Time.time - timeOffset) * 0.2f, bgImgs.Length);
			col = GUI.color;
			// Alpha ping-pongs over a 5 s cycle and hits 0 at t = 5, 10, …, so each image switch
			// happens while the picture is invisible.
			col.a = Mathf.PingPong((Time.time - timeOffset) * 0.4f, 1);
			GUI.color = col;
			GUI.DrawTexture(new Rect(offset.x - 256, offset.y - 256, 512, 512), bgImgs[(int)Mathf.Clamp(Mathf.Round(bgImgOffset), 0, bgImgs.Length)]);
			// Restores full opacity so the controls below are drawn opaque.
			col.a = 1.0f;
			GUI.color = col;
			
			
			toolbarInt = GUI.Toolbar(new Rect (offset.x - 220, offset.y - 98, 440, 40), toolbarInt, toolbarStrings);
			namedSlider = BlackishGUI.HorizontalSliderWithLabel(new Rect(offset.x - 220, offset.y - 48, 440, 42), 150, namedSlider, "Slider", mySkin.GetStyle("musicSlider"), mySkin.GetStyle("onOffSliderThumb"), mySkin.GetStyle("SliderLabel"));
			checkbox = GUI.Toggle(new Rect(offset.x - 220, offset.y + 10, 140, 26), checkbox, "Checkbox");
			radiobutton = GUI.Toggle(new Rect(offset.x - 220 + 145, offset.y + 10, 170, 26), radiobutton, "Radio Button", mySkin.GetStyle("RadioButton"));
			hSlider = GUI.HorizontalSlider(new Rect(offset.x - 220 + 317, offset.y + 14, 120, 26), hSlider, 0.0f, 1.0f);
			myString = BlackishGUI.TextFieldWithX(new Rect(offset.x - 220, offset.y + 52, 215, 42), myString);
			myPassword = BlackishGUI.PasswordFieldWithX(new Rect(offset.x + 5, offset.y + 52, 215, 42), myPassword);
		}
		else if (currentScreen == 7) {
			if (GUI.Button(new Rect(offset.x - 220, offset.y + 52, 215, 42), "StoreSite.example")) Application.OpenURL("http://storesite.example");
			GUI.backgroundColor = Color.yellow;
			if (GUI.Button(new Rect(offset.x +5, offset.y + 52, 215, 42), "Buy GUISkin001")) Application.OpenURL("https://shop.storesite.example/guiskin001");
			// The tint applies to every control drawn while it is set, so it is reset right after
			// the button.
			GUI.backgroundColor = Color.white;
		}
		
		
		col.a = 1.0f;
		GUI.color = col;
		// The overlay is drawn unrotated regardless of matrixAngle.
		GUI.matrix = overlayMatrix;
		
		GUI.Box(new Rect(-300, -420, 600, 305), GUIContent.none); 
		GUI.Box(new Rect(-300, 110, 600, 320), GUIContent.none);
		
		string title = string.Empty;
		if (screenTitle.Length > currentScreen)
			title = screenTitle[currentScreen];

		GUI.Label(new Rect(offset.x - 220, offset.y - 160, 440, 42), title, myStyle);

		// GUI.enabled affects every later control, so it is switched back on right after each
		// navigation button.
		if (currentScreen <= 0) GUI.enabled = false;
		if (GUI.Button(new Rect(-220, 123, 60, 28), "Prev", mySkin.GetStyle("ButtonTiny"))) {
			currentScreen--;
			PageChange();
		}
		GUI.enabled = true;
		
		// Disabled on the last title, which keeps currentScreen a valid index into screenTitle and
		// screenOffset.
		if (currentScreen >= screenTitle.Length - 1) GUI.enabled = false;
		if (GUI.Button(new Rect(160, 123, 60, 28), "Next", mySkin.GetStyle("ButtonTiny"))) {
			currentScreen++;
			PageChange();
		}
		GUI.enabled = true;
			
		BlackishGUI.Dots(new Vector2(0, 138), screenOffset.Length, currentScreen);
						
		// The four bars cover everything outside the central 480×320 area (x −240…240, y
		// −160…160). On an 800×600 screen the top bar is 140 high and the side bars are 160 wide.
		if (Screen.width != 480) {
			GUI.DrawTexture(new Rect(-Screen.width * 0.5f, -Screen.height * 0.5f, Screen.width, Screen.height * 0.5f - 160), frame);
			GUI.DrawTexture(new Rect(-Screen.width * 0.5f,  160, Screen.width, Screen.height * 0.5f - 160), frame);
			GUI.DrawTexture(new Rect(-Screen.width * 0.5f,  -160, Screen.width * 0.5f - 240, 320), frame);
			GUI.DrawTexture(new Rect(240,  -160, Screen.width * 0.5f - 240, 320), frame);
		}
					
	}
		

	void DoWindow (int windowID) {
		// Hides the window; OnGUI then shows the Show Window button instead.
		if (GUI.Button(new Rect(197, 24, 30, 30), string.Empty, GUI.skin.GetStyle("xButton"))) showWindow = false;		
		// A 195×140 viewport over 350×300 of content, so both scrollbars are needed.
		scrollPosition  = GUI.BeginScrollView (new Rect (25, 55, 195, 140), scrollPosition, new Rect (0, 0, 350, 300));		
		GUI.Box (new Rect(20, 100, 300, 100), "A Box within a ScrollView");		
		GUI.EndScrollView ();
		// Called last, so the controls above get their clicks before the drag handling.
		GUI.DragWindow ();
	}
	
	void DoPopup (int windowID) {
		// Hides the popup, so page 4 shows the Open Popup button again.
		if (GUI.Button(new Rect(140, 96, 120, 42), "Okay")) showPopupWindow = false;	
	}
}
