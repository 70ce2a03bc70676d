/*
 * Builds and runs the sliding dialogue panels that show a character's line of text, optionally
 * with a voice clip. Generate looks the character up in a static table that BuildDatabase fills
 * once. It instantiates the character's prefab under the Parametrics camera's parent and fills in
 * the text, material and an AudioSource; Start then clears the text mesh and applies the material.
 * Once textActive is set, Update drives everything from the ticker field: zero means slide in,
 * positive means type out and hold, and negative means slide out and pop from the UIOverlay.
 * Reveal and hide sounds go through shared CharacterTextSFX flags, so each plays once per cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu ("User Interface/Character Text")]
public class CharacterText : MonoBehaviour {
	public static string pathToCharacterSFX = "/Audio/Resources/sfx/vos/characters";
	
	/// <summary>
	/// Each entry maps the keys Character, Material, ChatPrefab, SoundCue and Pickup; Material and
	/// ChatPrefab are resource names, and Pickup is a List&lt;string&gt; of lines.
	/// </summary>
	public static List<Hashtable> database;
	
	public bool textActive = false;
	public string characterText;
	public string characterTextName;
	public Material mat;
	/// <summary>
	/// Local positions under the Parametrics camera's parent: the panel starts 106 units below its
	/// resting endPosition and slides between the two.
	/// </summary>
	public Vector3 startPosition = Vector3.up * -200.0f + Vector3.forward * 4.0f;
	public Vector3 endPosition = Vector3.up * -94.0f + Vector3.forward * 4.0f;
	/// <summary>
	/// Seconds of hold; Update sets ticker to twice this value once the panel arrives.
	/// </summary>
	public float duration = 10.0f;
	
	private string currentText = string.Empty;
	private Camera parametrics;
	private GameObject container;
	/// <summary>
	/// Phase counter for Update: 0 while sliding in, positive while typing and holding (counted
	/// down in seconds), negative once dismissed. In audio-only mode it holds the clip length
	/// instead.
	/// </summary>
	public float ticker;
	private MeshRenderer characterPanel;
	private bool audioHasBegun = false;
		
	/// <summary>
	/// Returns the new panel object, or null when the name is not in the table or the prefab lacks
	/// this component. Nothing animates until textActive is set, which this method does not do.
	/// </summary>
	public static GameObject Generate(string characterName, string text, float duration, string parentName){
		// After the first call this does nothing, so calling it on every Generate costs little.
		BuildDatabase();
		Hashtable character = null;
		
		// There is no break, so with duplicate names the last matching entry wins.
		foreach(Hashtable entry in database){
			if((string)entry["Character"] == characterName){
				character = entry;
			}
		}
		
		if (character == null) {
			Debug.LogError("Character: " + characterName + " is not defined.");
			return null;
		}
		
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/" + character["ChatPrefab"]));
		
		CharacterText instance = go.GetComponent<CharacterText>();
		if(instance == null) {
			Debug.LogError("Cannot instance "+(string)character["ChatPrefab"]);
			return null;
		}
		
		// Expects an object named Parametrics with a child Camera; parenting beside that camera
		// makes startPosition and endPosition relative to their shared parent.
		instance.parametrics = GameObject.Find("Parametrics").GetComponentInChildren<Camera>();
		go.transform.parent = instance.parametrics.transform.parent;
		go.transform.localPosition = instance.startPosition;
		instance.duration = duration;
		instance.characterText = text;
		instance.characterTextName = characterName;
		
		string material = "Materials/Characters/" + character["Material"];
		instance.mat = (Material)Resources.Load(material);
		// Every panel gets an AudioSource, but only MainCharacter gets a clip assigned below;
		// other characters keep one with no clip.
		AudioSource characterAudio = go.AddComponent<AudioSource>();
	
		if (characterName != "MainCharacter"){
			
		} else {
			string levelName = Application.loadedLevelName;
			
			// Demo levels reuse the voice folders of their matching scenes, e.g. Demo-01.02 loads
			// from sfx/vos/characters/MainCharacter/Scene-02.02.
			if (levelName == "Demo-01.01"){
				levelName = "Scene-01.01";
			} else if (levelName == "Demo-01.02"){
				levelName = "Scene-02.02";
			} else if (levelName == "Demo-01.03"){
				levelName = "Scene-03.01";
			}
			
			// Empty trim arrays trim whitespace, and spaces are then removed, so a padded
			// parentName of Intro Talk becomes IntroTalk for the substring match below.
			parentName = parentName.TrimStart(new char[0]).TrimEnd(new char[0]).Replace(" ",string.Empty);
			Object[] characterSound = Resources.LoadAll("sfx/vos/characters/" + characterName + "/" + levelName, typeof(AudioClip));
			for (int i = 0; i < characterSound.Length; i++){
				AudioClip currentSound = (AudioClip)characterSound[i];
				// Substring match: a clip named Intro also matches IntroTalk, and when several
				// clips match, the last one in load order is kept.
				if (parentName.Contains(currentSound.name)){
										
					characterAudio.clip = currentSound;   //Grab the character dialog that corresponds with the function call.
				} else {
					characterSound[i] = null; //cleanse previous level's sound assets from the array.
				}
			}
		}
		
		// playOnAwake is off so the clip waits for Update, which starts it on reveal or in
		// audio-only mode.
		characterAudio.playOnAwake = false;
		characterAudio.volume = 1.0f;
		
		return go;
		
	}
	
	public static void BuildDatabase(){
		if (database == null){
			database = new List<Hashtable>();
			
			Hashtable character = new Hashtable();
			List<string> pickup = new List<string>();
			character.Add("Character", "MainCharacter");
			character.Add("Material", "MainCharacter-Material");
			character.Add("ChatPrefab", "CharacterText_Prefab");
			character.Add("SoundCue", "JohnDoe");
			character.Add("Pickup",pickup);
			database.Add(character);
			
			character = new Hashtable();
			pickup = new List<string>();
			character.Add("Character", "CyborgWaitress");
			character.Add("Material", "CyborgWaitress-Material");
			character.Add("ChatPrefab", "CharacterText_Prefab");
			character.Add("SoundCue", "JohnDoe");
			pickup.Add("RX0793-AA Appreciates your kindness.\nHave a nice day.");
			pickup.Add("Thanks for the pick-up, Sugar. If there\nis any way I can repay you, be sure to ask.");
			pickup.Add("AM2980-XY Would like to take this opportunity\nto personally thank you sir.\n\nPlease stop by Roscoes again.");
			pickup.Add("Ex-term-inate! Ex-term-inate!\n...Oh sorry about that! All of this\nexcitement has given my circuits a bit of\na flutter.");
			pickup.Add("\n\nHas anyone seen my husband, Pinbot?");
			character.Add("Pickup",pickup);
			database.Add(character);
			
			character = new Hashtable();
			pickup = new List<string>();
			character.Add("Character", "GravityGirl");
			character.Add("Material", "GravityGirl-Material");
			character.Add("ChatPrefab", "CharacterText_Prefab");
			character.Add("SoundCue", "JohnDoe");
			pickup.Add("Hey there, thanks for picking me up\nI thought for sure I was a goner.");
			pickup.Add("You have NO idea how cold I was out there.\nWell, maybe you do...\n<blush>");
			pickup.Add("\n\nAww man, I have helmet hair.");
			pickup.Add("\n\nEyes up here, trucker!");
			pickup.Add("Impressive train. You must be\nthe envy of all the TUG pilots");
			character.Add("Pickup",pickup);
			database.Add(character);
			
			character = new Hashtable();
			pickup = new List<string>();
			character.Add("Character", "HappySpaceSuitGuy");
			character.Add("Material", "HappySpaceSuitGuy-Material");
			character.Add("ChatPrefab", "CharacterText_Prefab");
			character.Add("SoundCue", "JohnDoe");
			pickup.Add("\n\nI had no idea that space could be\nthis dangerous..");
			pickup.Add("Dang aliens, I just spent 50 million credits\non that ship!\n\nAlways buy the gap insurance!\nALWAYS BUY THE GAP INSURANCE!!\n<sobbing>");
			pickup.Add("I appreciate the lift. Feel\nfree to drop me off at the nearst Roscoes.");
			pickup.Add("\n\nThat was close!.");
			pickup.Add("Man, I should be upset\nbut all my creditors were on that station.");
			character.Add("Pickup",pickup);
			database.Add(character);
			
			character = new Hashtable();
			pickup = new List<string>();
			character.Add("Character", "OldGuy");
			character.Add("Material", "OldGuy-Material");
			character.Add("ChatPrefab", "CharacterText_Prefab");
			character.Add("SoundCue", "JohnDoe");
			pickup.Add("Now-now youngster, I was tuggin' freight\nwhen you were still in diapers\nplayin' with composite fuse cores.\n\nBut thanks for saving my butt.");
			pickup.Add("That's no way to perform a proper\nalien-invasion-fly-by-rescue.\nIn my day we knew how to rescue a man.\nI'd do two before breakfast,\njust to get the blood pumpin'.");
			pickup.Add("\n\nRight neighborly of you mister.");
			pickup.Add("\n\nI think I swallowed my dentures...");
			pickup.Add("Thanks for rescuing me, sonny!\nIt's a real shame you didn't arrive in time to save my wife.\nHer oxygen ran out early.\nFunny thing, that...");
			character.Add("Pickup",pickup);
			database.Add(character);
			
			character = new Hashtable();
			pickup = new List<string>();
			character.Add("Character", "PonyTails");
			character.Add("Material", "PonyTails-Material");
			character.Add("ChatPrefab", "CharacterText_Prefab");
			character.Add("SoundCue", "JohnDoe");
			pickup.Add("\nYour arm is sunburned?! That's \nwhat I call suffering for your craft.");
			pickup.Add("Aliens! Aliens! Aliens!\nHey, you're kinda cute!\nIn a greasy, plaid flannel kinda way...");
			pickup.Add("\n\nGot anything to eat?");
			pickup.Add("\n\nYou rescued me in this!? Your braver\nthan you look.");
			pickup.Add("\n\nCan't this bucket of bolts go any faster?!");
			character.Add("Pickup",pickup);
			database.Add(character);
			
			character = new Hashtable();
			pickup = new List<string>();
			character.Add("Character", "Scientist");
			character.Add("Material", "Scientist-Material");
			character.Add("ChatPrefab", "CharacterText_Prefab");
			character.Add("SoundCue", "JohnDoe");
			pickup.Add("Psyched lone ranger...Now I get it\n\n I need a towel.");
			pickup.Add("You finding me out here was one in a trillion!\nStatistically speaking.");
			pickup.Add("\n\nI should have gone with Beverly to Risa...");
			pickup.Add("I told them back in the lab,\nDon't you go messing with that Continuum\nTransfunctioner. Did they listen? No.\nThey never listen to me.");
			pickup.Add("When you are alone with your thoughts for that long\nyou really get to thinking.\n I need to develop a suit that allows for more digit manipulation...");
			character.Add("Pickup",pickup);
			database.Add(character);
			
			character = new Hashtable();
			pickup = new List<string>();
			character.Add("Character", "Soldier");
			character.Add("Material", "Soldier-Material");
			character.Add("ChatPrefab", "CharacterText_Prefab");
			character.Add("SoundCue", "JohnDoe");
			pickup.Add("\nSTERRRRRN!\nNo really, I want to get\nin back.");
			pickup.Add("\nPoint me to the nearest turret pod and let's\ntake the fight to them!");
			pickup.Add("\nI LIKE IT! Can you fly, Bobby?");
			pickup.Add("So what are you thinking? FUBAR, or SNAFU?\nI'm going with FUBAR...");
			pickup.Add("You saved my butt out here. You junk\njockies are alright.");
			pickup.Add("While floating around out here I have\nhad some time to reflect. I don't\nwant to be that guy anymore.\nArms are for hugging");
			pickup.Add("\nSgt. Apone reporting for duty.");
			character.Add("Pickup",pickup);
			database.Add(character);
			
			character = new Hashtable();
			pickup = new List<string>();
			character.Add("Character", "WhiteGuy");
			character.Add("Material", "WhiteGuy-Material");
			character.Add("ChatPrefab", "CharacterText_Prefab");
			character.Add("SoundCue", "JohnDoe");
			pickup.Add("Yo Buddy! I'm tellin ya, I appreciate it.");
			pickup.Add("I seen some spooky-ass stuff\nwhile floating around out here.\nSpooky.Ass.Stuff.");
			pickup.Add("\n\nLet me hop into that pod, I have a \nClass 2 rating.");
			pickup.Add("Thanks for the pick-up! We TUG captains \nneed to look out for each other.");
			character.Add("Pickup",pickup);
			database.Add(character);
		}
	}
	
	void Awake(){
	}

	/// <summary>
	/// Runs after Generate has set mat, because Start comes after instantiation; clearing the
	/// prefab's text lets typing start from empty.
	/// </summary>
	void Start () {
		
		container = GameObject.Find("GUIText_Elements");
		
		this.gameObject.GetComponentInChildren<TextMesh>().text = string.Empty;
		
		Transform[] transforms = this.gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform child in transforms){
			// Matches any child whose name contains CharacterPanel; the last one found gets the
			// material, and if none is found characterPanel stays null.
			if (child.name.IndexOf("CharacterPanel") > -1){
				characterPanel = child.GetComponent<MeshRenderer>();
			}
		}
		
		characterPanel.material = mat;
	}
	
	/// <summary>
	/// Hands this panel to the UIOverlay on GUIText_Elements; Update later calls PopCharacterText
	/// on the same overlay.
	/// </summary>
	public void Register(){
		GameObject container = GameObject.Find("GUIText_Elements");
		container.GetComponent<UIOverlay>().PushCharacterText(this.gameObject);	
	}
	
	void OnMouseDown(){
		// In text mode a small negative value sends Update into the slide-out branch on the next
		// frame, dismissing the panel early.
		ticker = -0.01f;
	}
	
	void Update () {
		// Fraction of the remaining distance covered per frame; slide-out uses twice this.
		float lerpSpeed = Time.deltaTime*4.0f;
		float distanceToEnd = 2.0f;
    	
		if (!textActive) return;
		
		// A showText of 0 means audio-only mode: the panel never moves, the clip plays once, and
		// the panel pops about half a second after the clip ends.
		if (PlayerPrefs.GetInt("showText", 1)==0){
			
			if (this.audio != null && AudioUtilities.Instance.playCharacterText){
				// A ticker still at 0 marks the first frame, and setting it to the clip length
				// blocks replays. Without a clip, ticker goes negative on this same frame, so Play
				// is not called again.
				if (!this.audio.isPlaying && ticker == 0.0f){
					this.audio.Play();
					if (this.audio.clip != null){
						ticker = this.audio.clip.length;
					}
				}
			}
			
			ticker -= Time.deltaTime;
			
			// A random threshold between -0.6 and -0.4 adds a short, varying pause after the clip;
			// the pop is requested on each frame after that.
			if (ticker < Random.Range(-0.6f,-0.4f)){
				container.gameObject.GetComponent<UIOverlay>().PopCharacterText();
			}
			
			return;
		} else if (Vector3.Distance(transform.localPosition,endPosition) < distanceToEnd && ticker == 0){
			ticker = duration*2;
			return;
		} else {
			
			CharacterTextSFX characterSFX = CharacterTextSFX.Instance;
			// Slide-in phase: the panel eases toward endPosition each frame until the arrival
			// check above takes over.
			if (ticker == 0){
				transform.localPosition = Vector3.Lerp(transform.localPosition, endPosition, lerpSpeed);
				// The shared revealHasPlayed flag limits the reveal sound and voice to one start
				// per show; it is cleared again when the hide sound plays.
				if (!characterSFX.characterTextPanelReveal.isPlaying && !characterSFX.revealHasPlayed){
					characterSFX.characterTextPanelReveal.Play();
					if (this.audio != null && AudioUtilities.Instance.playCharacterText){
						this.audio.Play();
					}
					characterSFX.hideHasPlayed     = false;
					characterSFX.revealHasPlayed   = true; 
				}
								
				return;
			} else if (ticker<0) {
				transform.localPosition = Vector3.Lerp(transform.localPosition, startPosition, lerpSpeed*2);
				container.GetComponent<UIOverlay>().PopCharacterText();
				
				if (!characterSFX.characterTextPanelHide.isPlaying && !characterSFX.hideHasPlayed){
					characterSFX.characterTextPanelHide.Play();
					characterSFX.revealHasPlayed   = false;
					characterSFX.hideHasPlayed     = true;
				}
				return;
			} else if (ticker>0){
				
				
				// Random.Range with ints excludes 10, so only values 2 to 9 pass: about 80% of
				// frames type, which gives an uneven rhythm.
				if (Random.Range(0,10) > 1 && currentText.Length != characterText.Length){
					
					// The typing sound is chosen from the next character to be shown.
					characterSFX.PlayTypingSound(characterText.Substring(currentText.Length,1));
					
					string appendText = string.Empty;
					// Appends three characters at a time, or the remainder near the end: with a
					// 10-character line and 7 shown, 7+3 is not below 10, so the last 3 are taken.
					if (currentText.Length + 3 < characterText.Length) {
						appendText = characterText.Substring(currentText.Length,3);
					} else {
						appendText = characterText.Substring(currentText.Length,characterText.Length-currentText.Length);
					}
					currentText+= appendText;
					
					
					this.gameObject.GetComponentInChildren<TextMesh>().text = currentText;
				}
				// Because the countdown happens here, the hold time includes the typing time.
				ticker -= Time.deltaTime;
				
			}
		}
	}
}
