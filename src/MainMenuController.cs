/*
 * Runs the main menu camera: it slides the menu, level selection and options panels toward their
 * in or out positions, adds random chromatic aberration spikes, and draws options and credits with
 * immediate-mode GUI. MainMenuScreenButton sets currentDestination. Update picks which panel moves
 * in, and each Animate method sets achievedDestination once its panel arrives, which OnGUI reads.
 * LoadLevel fades the vignette before loading a scene.
 */
using UnityEngine;
using System.Collections;

public class MainMenuController : MonoBehaviour
{
    public enum ButtonDestination
    {
        MAIN,
        START,
        OPTIONS,
        CREDITS,
        QUIT,
        SIGNUP
    }

	public ButtonDestination currentDestination;
	public ButtonDestination achievedDestination;
	
	public int levelSceneIndex = 2;
	
	public GUISkin skin;
	
	private Transform menuItems;
	private Transform optionsItems;
	private Transform creditsItems;
	private Transform levelsItems;
	
	private float chromaTick = 0;
	
	public Vector3 menuItemsIn;
	public Vector3 menuItemsOut;
	
	
	public Vector3 optionsItemsIn;
	public Vector3 optionsItemsOut;


	public Vector3 creditsItemsIn;
	public Vector3 creditsItemsOut;
	
	public Vector3 levelsItemsIn;
	public Vector3 levelsItemsOut;
	
	Vector2 creditsScrollPosition = Vector2.zero;
	
	private float fadeMod;
	
	AudioUtilities au;
	
	private bool showText = false;
	
	void Start()
	{
		// Children are matched by exact name; if a name repeats, the last match wins.
		Transform[] childTransforms = this.gameObject.GetComponentsInChildren<Transform>();
		
		foreach(Transform childTransform in childTransforms)
		{
			if(childTransform.name == "MenuItems")
			{
				menuItems = childTransform;
			}
			if(childTransform.name == "OptionsItems")
			{
				optionsItems = childTransform;
			}
			if(childTransform.name == "CreditsItems")
			{
				creditsItems = childTransform;
			}
			if(childTransform.name == "LevelsItems")
			{
				levelsItems = childTransform;
			}
		}
		
		// The starting intensity becomes the first fade target for AnimateFade(false).
		fadeMod = this.gameObject.GetComponent<Vignetting>().intensity;
		
		au = AudioUtilities.Instance;
		MetaSFX.Instance.MainMenu();
        au.masterVolume = PlayerPrefs.GetFloat("MasterVolume", 0.5f);
		// Missing preferences default to volume 0.5 and to text audio and subtitles on.
		au.playCharacterText = ((PlayerPrefs.GetInt("playText", 1) == 1) ? true : false);
		
		showText = ((PlayerPrefs.GetInt("showText", 1) == 1) ? true : false);

        au.LogTime("Game Started");
	}
	
	void Update()
	{
		chromaTick+= Time.deltaTime;
		
		Glitch();
		
		switch (this.currentDestination)
		{
		case ButtonDestination.MAIN:
		
			this.AnimateMenuItems(true);
			this.AnimateLevelSelection(false);
			this.AnimateOptions(false);
			this.AnimateCredits(false);
			
			break;
			
		case ButtonDestination.START:

			this.AnimateMenuItems(false);
			this.AnimateLevelSelection(true);
			this.AnimateOptions(false);
			this.AnimateCredits(false);
		
			break;
			
		case ButtonDestination.OPTIONS:
			
			this.AnimateMenuItems(false);
			this.AnimateLevelSelection(false);
			this.AnimateOptions(true);
			this.AnimateCredits(false);
			
			break;
			
		case ButtonDestination.CREDITS:
			
			// Credits, quit and signup leave the menu at once instead of animating a panel.
			Application.LoadLevel("EndGameCredits");
			
			break;
			
		case ButtonDestination.QUIT:
			
			Debug.Log("Wah.. wah.. wah...");
			Application.Quit();
			
			break;
			
		case ButtonDestination.SIGNUP:
			
			Application.LoadLevel("MailChimpTest");
			break;
		}
		
		// The volume is written back every frame, so slider changes persist without a separate
		// save.
		PlayerPrefs.SetFloat("MasterVolume", au.masterVolume);
	}
	
	void Glitch()
	{
		// A new random threshold from 3 to 10 seconds is drawn each frame, so spikes come at
		// irregular times.
		if (chromaTick > Random.Range(3.0f, 10.0f))
		{
			this.gameObject.GetComponent<Vignetting>().chromaticAberration = Random.Range(1.0f, 30.0f);
			chromaTick = 0;
		}
		
		// Each spike of 1 to 30 decays toward 0.1 at a random rate of 10 to 20 times deltaTime.
		this.gameObject.GetComponent<Vignetting>().chromaticAberration = Mathf.Lerp(this.gameObject.GetComponent<Vignetting>().chromaticAberration, .1f, Time.deltaTime * Random.Range(10.0f, 20.0f));
	}
	
	void AnimateMenuItems(bool animateIn)
	{
		Vector3 targetPos = animateIn ? menuItemsIn : menuItemsOut;
		// Panels leave five times faster than they arrive, so the outgoing one clears first.
		float lerpSpeed = animateIn ? 2 : 10;
		
		menuItems.localPosition = Vector3.Lerp(menuItems.localPosition, targetPos, Time.deltaTime * lerpSpeed);
		
		// achievedDestination only changes when this panel is within 0.1 of its in position, so
		// OnGUI waits for the arrival.
		if((menuItems.localPosition - menuItemsIn).magnitude < 0.1f)
		{
			achievedDestination = ButtonDestination.MAIN;
		}
	}
	
	void AnimateFade(bool animateIn)
	{
		
		float intensity = this.gameObject.GetComponent<Vignetting>().intensity;
		
		float blur = 0.1f;
		
		if(animateIn)
		{
			// Called every frame of the load's wait, so each step raises intensity a little
			// further toward 1000.
			intensity = Mathf.Lerp(intensity, 1000, Time.deltaTime * 0.25f);
			// Blur tracks intensity while fading in.
			blur = intensity;
		}
		else
		{
			intensity = Mathf.Lerp(intensity, this.fadeMod, Time.deltaTime * 0.5f);
			if(Random.Range(0, 2) > 0)	//with a 50% chance set a new fade mod
				this.fadeMod = Random.Range(3.0f, 9.0f);
		}
		
		this.gameObject.GetComponent<Vignetting>().intensity = intensity;
		
		this.gameObject.GetComponent<Vignetting>().blur = blur;
	}
	
	void AnimateOptions(bool animateIn)
	{
		Vector3 targetPos = animateIn ? optionsItemsIn : optionsItemsOut;
		float lerpSpeed = animateIn ? 2 : 10;
		
		optionsItems.localPosition = Vector3.Lerp(optionsItems.localPosition, targetPos, Time.deltaTime * lerpSpeed);
		
		if((optionsItems.localPosition - optionsItemsIn).magnitude < 0.1f)
		{
			achievedDestination = ButtonDestination.OPTIONS;
		}
	}

	void AnimateCredits(bool animateIn)
	{
		Vector3 targetPos = animateIn ? creditsItemsIn : creditsItemsOut;
		float lerpSpeed = animateIn ? 2 : 10;
		
		creditsItems.localPosition = Vector3.Lerp(creditsItems.localPosition, targetPos, Time.deltaTime * lerpSpeed);
		
		if((creditsItems.localPosition - creditsItemsIn).magnitude < 0.1f)
		{
			achievedDestination = ButtonDestination.CREDITS;
		}
	}
	
	void AnimateLevelSelection(bool animateIn)
	{
		Vector3 targetPos = animateIn ? levelsItemsIn : levelsItemsOut;
		float lerpSpeed = animateIn ? 2 : 10;
		
		levelsItems.localPosition = Vector3.Lerp(levelsItems.localPosition, targetPos, Time.deltaTime * lerpSpeed);
		
		if((levelsItems.localPosition - levelsItemsIn).magnitude < 0.1f)
		{
			achievedDestination = ButtonDestination.START;
		}
	}
	
	public IEnumerator LoadLevel(int scene)
	{
		MetaSFX.Instance.MainMenuExit();
		// The fade steps on every frame of the 5 second wait, which lets the exit sound play
		// before the scene loads.
		for(float waited = 0; waited < 5.0f; waited += Time.deltaTime)
		{
			AnimateFade(true);
			yield return null;
		}
		
		Application.LoadLevel(scene);
	}
	
	public void OnGUI()
	{
		if(achievedDestination == ButtonDestination.OPTIONS)
		{
			GUILayout.BeginArea(new Rect(600, 100, 300, 300));
			GUILayout.BeginVertical();
			GUILayout.BeginHorizontal();
			GUILayout.Label("Audio Volume");
			GUILayout.FlexibleSpace();
			// The label truncates, so a volume of 0.47 shows "(4 / 10)".
			GUILayout.Label("("+(int)(au.masterVolume*10)+" / 10)");
			GUILayout.EndHorizontal();
			au.masterVolume = GUILayout.HorizontalSlider(au.masterVolume, 0, 1);
			GUILayout.Space(20);
			
			GUILayout.BeginHorizontal();
			
			bool setting = PlayerPrefs.GetInt("playText", 1) == 1;
			
			setting = GUILayout.Toggle(setting, "Play Text Audio");
			
			// The toggle is read from and written to PlayerPrefs on every OnGUI call, so the
			// stored value is the source of truth.
			PlayerPrefs.SetInt("playText", (setting) ? 1 : 0);
			
			GUILayout.EndHorizontal();
			
			au.playCharacterText = setting;
			
			GUILayout.Space(20);
			
			GUILayout.BeginHorizontal();
			
			showText = GUILayout.Toggle(showText, "Show Subtitles");

			PlayerPrefs.SetInt("showText", (showText) ? 1 : 0);
			
			GUILayout.EndHorizontal();
			
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
		else if(achievedDestination == ButtonDestination.CREDITS)
		{
			GUI.skin = this.skin;
			string credits = ((TextAsset)Resources.Load("Conf/credits")).text;
			Rect backgroundBox = new Rect((Screen.width * 0.025f), (Screen.height * 0.075f), (Screen.width * 0.525f), (Screen.height * 0.8f));
			Rect creditsBox = new Rect(Screen.width * 0.05f, Screen.height * 0.08f, Screen.width * 0.475f, Screen.height * 0.79f);

			GUI.Box(backgroundBox, string.Empty, GUI.skin.GetStyle("NewsBox"));
			// The inner scroll area is as tall as the credits text measured with the "Credits"
			// style, so the view scrolls exactly to its end.
			creditsScrollPosition = GUI.BeginScrollView(creditsBox, creditsScrollPosition, new Rect(0, 0, Screen.width * 0.45f, GUI.skin.GetStyle("Credits").CalcSize(new GUIContent(credits)).y));
			
			GUI.Label(new Rect(0, 0, Screen.width * 0.45f, GUI.skin.GetStyle("Credits").CalcSize(new GUIContent(credits)).y), credits, GUI.skin.GetStyle("Credits"));
			GUI.EndScrollView();
		}
		
		
	}
}
