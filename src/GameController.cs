/*
 * Holds the player's run state (money, fame, health, shields and the pod, astronaut, coin and kill
 * counters) and stores it as a JSON string in PlayerPrefs. It drives the game-over, level-complete
 * and level-load flows through coroutines. Reading the static Instance property for the first time
 * creates a GameObject with this component, after loading the balancing curves and the level list.
 * Start loads the saved state, then reads the player's DamageableBehavior, then registers
 * achievement rules whose lambdas read this object's counters. Update copies the player's health
 * and shields each frame and starts the game-over sequence once health reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using AlneRio.INI;

public class GameController : MonoBehaviour {

    public int money, fame, astronautCount;
	public float health, maxHealth = 100, shields, maxShields = 100;

    public GameObject playerReference;
	public DamageableBehavior playerHealth;
	public UIOverlay uiOverlayReference;

    /// <summary>
    /// Balancing curves shared by every instance. They are filled by LoadCurveData and stay unset
    /// until Instance is first read.
    /// </summary>
    public static AnimationCurve moveSpeed = null;
	public static AnimationCurve healthValue;
	public static AnimationCurve shieldCapacity;
	public static AnimationCurve shieldRecovery;
	public static AnimationCurve collisionDamage;
	public static AnimationCurve weaponDamage;
	public static AnimationCurve armorRating;
    	
    /// <summary>
    /// Per-level counters read by the achievement rules. astronautsKilled and astronautsSuffocated
    /// are saved and restored; the pod and coin counters are not part of the save.
    /// </summary>
    public int startingFame, startingMoney, coinsAdded, podMoneyAdded, podsAdded, astronautsKilled, astronautsSuffocated;
    /// <summary>
    /// Values copied on the previous UpdateBars call, which compares the component's current values
    /// against them.
    /// </summary>
    private float lastHealth, lastShields;
	private bool gameOver;

    /// <summary>
    /// Time scale remembered by Pause and put back by Unpause.
    /// </summary>
    public float _originalTimeScale;

    /// <summary>
    /// Scene name passed to the last LevelComplete call. DoLoadLevel loads it, and
    /// SerializeGameState saves it as currentLevel.
    /// </summary>
    private string nextLevel;
	private string saveFilePath = "save_data\\game.json";

	public float yUnit = 50;

	/// <summary>
	/// Level entries, built once by LevelFloat and shared. Each entry holds name, stage, title, id,
	/// sceneIndex and musicTrack strings.
	/// </summary>
	public static List<Hashtable> levelData;
	private Hashtable _saveData;
	public static bool isDemo = false;

	private static GameController instance;
	
	/// <summary>
	/// Builds levelData from the levels INI resource on first call. It then returns the current
	/// scene's 1-based position in that list divided by the list length.
	/// </summary>
	public static float LevelFloat()
	{
		try
		{
			if (levelData == null)
			{
				levelData = new List<Hashtable>();
				INIContent ini = new INIContent();
				List<string> file = new List<string>();
				char newline = '\n';

				TextAsset tFile = (TextAsset) Resources.Load(isDemo ? "Conf/levels" : "Conf/levels_game");
                foreach (string line in tFile.text.Split(newline))
                {
                    // Trim strips any carriage return left at the end of each line after splitting
                    // on '\n'.
                    file.Add(line.Trim());
                }
				ini = INIFile.ParseFile(file.ToArray());

				List<string> level_list = new List<string>();
				// Probes 100 stages × 10 scenes, which is 1000 section names. Sections that are
				// absent give empty strings and are skipped.
				int stages = 100;
				int scenes = 10;
				string prefix = isDemo ? "Demo-" : "Scene-";
				for (int s = 0; s < stages; s++)
            	{
					for (int i = 0; i < scenes; i++)
					{
            			string sIndex = (string.Empty + (s + 1));
            			string sceneIndex = (string.Empty + (i + 1));
            			// Pads both numbers to two digits, so stage 1, scene 3 gives
            			// "Scene-01.03", or "Demo-01.03" in the demo. Stage 100 stays "100".
            			if (sIndex.Length == 1)
            			{
            				sIndex = "0" + sIndex;
            			}
            			if (sceneIndex.Length == 1)
            			{
            				sceneIndex = "0" + sceneIndex;
            			}

            			string section = prefix + sIndex + "." + sceneIndex;
            			string levelName = ini.GetString("name", section, string.Empty);
            			string title = ini.GetString("title", section, string.Empty);
            			string stage = ini.GetString("stage", section, string.Empty);
            			string sceneIdx = ini.GetString("sceneIndex", section, string.Empty);
            			string musicTrack = ini.GetString("musicTrack", section, string.Empty);

	            		// Both name and title must be non-empty; a section missing either one is
	            		// dropped.
	            		if (levelName != string.Empty && title != string.Empty)
            			{
	            			if (!level_list.Contains(levelName))
	            			{
	            				level_list.Add(levelName);
	            			}

		            		Hashtable lvlData = new Hashtable();
		            		lvlData.Add("name", levelName);
		            		lvlData.Add("stage", stage);
		            		lvlData.Add("title", title);
		            		lvlData.Add("id", section);
		            		lvlData.Add("sceneIndex", sceneIdx);
		            		lvlData.Add("musicTrack", musicTrack);
		            		levelData.Add(lvlData);
            			}
					}
				}
			}

			int total_levels = levelData.Count;	

			int level = 0;

            // Matches the loaded scene name against each entry's id. The third of twelve entries
            // gives 3/12 = 0.25. An id that is not found leaves level equal to the count, so the
            // result is 1.
            string current_level = Application.loadedLevelName;
            foreach (Hashtable data in levelData)
            {
            	level++;
            	if (current_level == (string) data["id"])
            	{
            		break;
            	}
            }

            return ((float) level / total_levels);
		}
		catch (FileNotFoundException ex)
		{
			// After logging, control falls through to return 0.
			Debug.Log("Cannot find levels file.");
			Debug.Log(ex);
		}

		return 0;
	}

	void Awake()
	{
		// Finds the tagged player before Start runs, because Load in Start needs it to apply
		// upgrades.
		playerReference = GameObject.FindWithTag("Player");
	}

	void Start()
	{
		// Load runs before playerHealth is read. DeserializeSaveData returns early if no player
		// was found in Awake.
		Load();

		if (playerReference == null)
			return;

		playerHealth = playerReference.GetComponent<DamageableBehavior>();

		if (playerHealth != null)
		{
			// The component's health at start becomes the maximum, and shields start full.
			maxHealth = playerHealth.health;
			health = maxHealth;
			shields = maxShields;
		}

		// Each rule reads the counters through the captured this when it is evaluated, not as they
		// are at registration.
		SetAchievementRules();
	}
	
    public event LevelEndHandler OnLevelComplete;
    public event EventHandler ObjectDestroyed;
	public delegate void EventHandler(GameObject sender);
    public delegate void LevelEndHandler();
	public event EventHandler LevelLoadStarted;

    /// <summary>
    /// Straight-line distance from the player to the given point. This needs playerReference to be
    /// set.
    /// </summary>
    public Single Distance(Vector3 itemPosition){
        return Mathf.Abs(Vector3.Distance(playerReference.transform.position, itemPosition));
    }

    void Update(){

		if(playerReference == null) return;

		UpdateBars();

        // The gameOver flag stops the coroutine from starting again on later frames while health
        // stays at or below zero.
        if (!gameOver && health <= 0)
        {
            gameOver = true;
            StartCoroutine(DoGameOver());
        }        
    }

    /// <summary>
    /// Each rule compares one counter with a threshold, then sets Completed and returns true once
    /// the threshold is reached. For example, podsAdded at 5 satisfies T001 and T002 but not T003.
    /// </summary>
    private void SetAchievementRules(){
        //Space Trucker
        if(AchievementTracker.Instance.Add("G001", "Space Trucker", false))
            Debug.Log("new game");

        #region Pod Collection Rules
        //Big Rig
        AchievementTracker.Instance.AddRule("T001", "Big Rig", (me) =>
        {
            if (this.podsAdded >= 1)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //The Little Tug That Could
        AchievementTracker.Instance.AddRule("T002", "The Little Tug That Could", (me) =>
        {
            if (this.podsAdded >= 5)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //King of the Road
        AchievementTracker.Instance.AddRule("T003", "King of the Road", (me) =>
        {
            if (this.podsAdded >= 10)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //Prospector
        AchievementTracker.Instance.AddRule("T010", "Prospector", (me) =>
        {
            // Lifetime totals are restored from the save, so these thresholds can be reached
            // across sessions.
            if (this.totalPodsAdded >= 20)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //Kessel Runner
        AchievementTracker.Instance.AddRule("T011", "Kessel Runner", (me) =>
        {
            if (this.totalPodsAdded >= 50)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //Junk Jockey
        AchievementTracker.Instance.AddRule("T012", "Junk Jockey", (me) =>
        {
            if (this.totalPodsAdded >= 100)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //Salvage King
        AchievementTracker.Instance.AddRule("T013", "Salvage King", (me) =>
        {
            if (this.totalPodsAdded >= 500)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });
        #endregion

        #region AstronautCollection / Mortality Rules
        //Goin' My Way?
        AchievementTracker.Instance.AddRule("A001", "Goin' My Way?", (me) =>
        {
            if (this.totalAstronautCount >= 20)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //More the Merrier
        AchievementTracker.Instance.AddRule("A002", "More the Merrier", (me) =>
        {
            if (this.totalAstronautCount >= 50)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //Rescue Ranger
        AchievementTracker.Instance.AddRule("A003", "Rescue Ranger", (me) =>
        {
            if (this.totalAstronautCount >= 100)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //...Paved With Good Intentions
        AchievementTracker.Instance.AddRule("A010", "...Paved With Good Intentions", (me) =>
        {
            // astronautsKilled is saved and restored, so this count carries over between sessions.
            if (this.astronautsKilled >= 10)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //Reckless Endangerment
        AchievementTracker.Instance.AddRule("A011", "Reckless Endangerment", (me) =>
        {
            if (this.astronautsKilled >= 50)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //Typhoid Zeke
        AchievementTracker.Instance.AddRule("A012", "Typhoid Zeke", (me) =>
        {
            if (this.astronautsKilled >= 100)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //You're Late, Tim
        AchievementTracker.Instance.AddRule("A020", "You're Late, Tim", (me) =>
        {
            if (this.astronautsSuffocated >= 10)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //Breathless
        AchievementTracker.Instance.AddRule("A021", "Breathless", (me) =>
        {
            if (this.astronautsSuffocated >= 100)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });
        #endregion

        #region Coin Collection Rules
        //Nest Egg
        AchievementTracker.Instance.AddRule("C001", "Nest Egg", (me) =>
        {
            // coinsAdded is not written to the save, unlike totalCoinsAdded.
            if (this.coinsAdded >= 500)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //High Roller
        AchievementTracker.Instance.AddRule("C002", "High Roller", (me) =>
        {
            if (this.coinsAdded >= 1000)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //Early Retirement
        AchievementTracker.Instance.AddRule("C003", "Early Retirement", (me) =>
        {
            if (this.coinsAdded >= 2000)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });
        #endregion

        #region Enemy Kill Rules
        //Weekend Warrior
        AchievementTracker.Instance.AddRule("E001", "Weekend Warrior", (me) =>
        {
            // totalEnemiesKilled is saved and loaded, but no method shown in this class increases
            // it.
            if (this.totalEnemiesKilled >= 50)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //Colonial Marine
        AchievementTracker.Instance.AddRule("E002", "Colonial Marine", (me) =>
        {
            if (this.totalEnemiesKilled >= 500)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //Space Ace
        AchievementTracker.Instance.AddRule("E003", "Space Ace", (me) =>
        {
            if (this.totalEnemiesKilled >= 5000)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });

        //Alien Apocalypse
        AchievementTracker.Instance.AddRule("E004", "Alien Apocalypse", (me) =>
        {
            if (this.totalEnemiesKilled >= 50000)
            {
                me.Completed = true;
                return true;
            }
            return false;
        });
        #endregion
    }

    /// <summary>
    /// The pod, astronaut and coin totals grow only by positive amounts passed to the Update*
    /// methods. All four totals are saved and restored.
    /// </summary>
    public int totalPodsAdded, totalAstronautCount, totalCoinsAdded, totalEnemiesKilled;

    /// <summary>
    /// Copies the component's health and shields when they differ from the last copy. The net
    /// result is that both equal the component's current values after each call.
    /// </summary>
    private void UpdateBars()
    {
        if (playerHealth != null)
        {
            if (playerHealth.currentHealth != lastHealth)
            {
                health = playerHealth.currentHealth;
            }
            lastHealth = health;

            if (playerHealth.currentShields != lastShields)
            {
                shields = playerHealth.currentShields;
            }
            lastShields = shields;
        }
    }

	/// <summary>
	/// Creates the controller on first access. Curves and level data are loaded before
	/// AddComponent, so they are ready when the new component's Awake runs.
	/// </summary>
	public static GameController Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject();
				go.name = "GameController";
				LoadCurveData();
				// Besides logging, this call builds levelData as a side effect.
				Debug.Log("Current Level Float: " + LevelFloat());
                instance = go.AddComponent<GameController>();
			}

			return instance;
		}
	}

	public void Load()
	{
		Debug.Log("Loading game state...");
		// A missing key and an empty string (as written by DeleteSavedGame) both count as no save.
		string gameData = PlayerPrefs.GetString("gameState");
		if (string.IsNullOrEmpty(gameData))
		{
			Debug.Log("No game state present");
			return;
		}

		// Each numeric read below unboxes to double before converting, so numbers must decode as
		// double.
		Hashtable data = (Hashtable) Procurios.Public.JSON.JsonDecode(gameData);

		DeserializeSaveData(data);
		// The data is cached even if DeserializeSaveData returned early because no player exists.
		_saveData = data;
	}

	public Hashtable GetSaveData()
	{
		// Can still return null when nothing is saved.
		if (_saveData == null)
			Load();

		return _saveData;
	}

	public int LastSceneIndex
	{
		get
		{
			Hashtable data = GetSaveData();
			// -1 means no recorded scene, so the first save stores the current scene index.
			if (data == null || !data.ContainsKey("currentScene"))
				return -1;

			// The value is stored as an int, but it comes back from JSON as a double, hence the
			// cast before converting.
			return Convert.ToInt32((double) data["currentScene"]);
		}
	}

	public void Save()
	{
		Debug.Log("Saving game...");

		Hashtable gameState = SerializeGameState();
		// Overwrites the whole saved state under the single key "gameState".
		PlayerPrefs.SetString("gameState", Procurios.Public.JSON.JsonEncode(gameState));
	}

	public void DeleteSavedGame()
	{
		Debug.Log("Deleting saved game data...");
		PlayerPrefs.SetString("gameState", string.Empty);
		// Clearing the cache makes the next GetSaveData read PlayerPrefs again.
		_saveData = null;
	}

	private void DeserializeSaveData(Hashtable data)
	{
		if (playerReference == null)
		{
			Debug.Log("No player in the scene");
			return;
		}

		// money, fame and upgrades must be present in the save: unboxing or indexing a null would
		// throw.
		money = (int) (double) data["money"];
		fame = (int) (double) data["fame"];
		// These record the loaded amounts at the start of the level.
		startingMoney = money;
		startingFame = fame;

		// The Hashtable indexer returns null for absent keys. Saves without these counters keep
		// the current field values.
		if (data["totalPodsAdded"] != null)
			totalPodsAdded = (int) (double) data["totalPodsAdded"];

		if (data["totalAstronautCount"] != null)
			totalAstronautCount = (int) (double) data["totalAstronautCount"];

		if (data["astronautsKilled"] != null)
			astronautsKilled = (int) (double) data["astronautsKilled"];

		if (data["astronautsSuffocated"] != null)
			astronautsSuffocated = (int) (double) data["astronautsSuffocated"];

		if (data["totalCoinsAdded"] != null)
			totalCoinsAdded = (int) (double) data["totalCoinsAdded"];

        if (data["totalEnemiesKilled"] != null)
            totalEnemiesKilled = (int)(double)data["totalEnemiesKilled"];

		Hashtable upgrades = (Hashtable) data["upgrades"];

		if (upgrades["playerWeapon"] != null)
			playerReference.GetComponent<PlayerWeaponUpgrade>().UpgradeToLevel((int) (double) upgrades["playerWeapon"], false);

		if (upgrades["playerShield"] != null)
			playerReference.GetComponent<PlayerShieldUpgrade>().UpgradeToLevel((int) (double) upgrades["playerShield"], false);

		if (upgrades["playerSpeed"] != null)
			playerReference.GetComponent<PlayerSpeedUpgrade>().UpgradeToLevel((int) (double) upgrades["playerSpeed"], false);

	}

	private Hashtable SerializeGameState()
	{
		Hashtable gameState = new Hashtable();
		gameState["money"] = money;
		gameState["fame"] = fame;
		// nextLevel is only set by DoLevelComplete, so it stays null if no level has been
		// completed this session.
		gameState["currentLevel"] = nextLevel;
		// Keeps the highest scene index reached. If the save says 4 and the current scene is 2, 4
		// stays; if the current scene is 6, 6 is written.
		gameState["currentScene"] = Application.loadedLevel > LastSceneIndex ?
			Application.loadedLevel : LastSceneIndex;

        gameState["totalPodsAdded"] = totalPodsAdded;
        gameState["totalAstronautCount"] = totalAstronautCount;
        gameState["astronautsKilled"] = astronautsKilled;
        gameState["astronautsSuffocated"] = astronautsSuffocated;
        gameState["totalCoinsAdded"] = totalCoinsAdded;
        gameState["totalEnemiesKilled"] = totalEnemiesKilled;

		Hashtable upgrades = new Hashtable();
		// The player must carry all three upgrade components.
		upgrades["playerWeapon"] = playerReference.GetComponent<PlayerWeaponUpgrade>().upgradeLevel;
		upgrades["playerShield"] = playerReference.GetComponent<PlayerShieldUpgrade>().upgradeLevel;
		upgrades["playerSpeed"] = playerReference.GetComponent<PlayerSpeedUpgrade>().upgradeLevel;

		gameState["upgrades"] = upgrades;

		return gameState;
	}

    public void GameOver() {
        // Setting the flag first stops Update from starting a second game-over coroutine.
        gameOver = true;
        StartCoroutine(DoGameOver());
    }

    public IEnumerator DoGameOver() {
        uiOverlayReference.state = UIOverlay.UIState.UI_GAMEOVER;
		MetaSFX.Instance.GameOver();
        // WaitForSeconds runs on scaled time, so the reload waits while Time.timeScale is 0.
        yield return new WaitForSeconds(3);
        // Reloads the current scene by name.
        Application.LoadLevel(Application.loadedLevelName);
    }
	
    public void LevelComplete(string levelName) {
		StartCoroutine(DoLevelComplete(levelName));
    }

    private IEnumerator DoLevelComplete(string levelName) {
		// Fame first gains the astronauts carried in the train's pods, then astronautCount. Pods
		// holding 2 and 3 with astronautCount 4 add 9 in total.
		RedeemPods();
		GameController.Instance.fame += GameController.Instance.astronautCount;
        // Must run before LoadLevel, because DoLoadLevel loads this name.
        nextLevel = levelName;
        Debug.Log("Level Complete");
        Debug.Log("==============");
        Debug.Log("money: " + money);
        Debug.Log("fame: " + fame);
        if (OnLevelComplete != null)
            OnLevelComplete();

        // Maps the final scene of each of the first seven stages to an achievement id and title.
        // Other scenes award nothing here.
        Dictionary<string,KeyValuePair<string,string>> levelEndAchievements = new Dictionary<string, KeyValuePair<string, string>>(){
            { "Scene-01.03", new KeyValuePair<string,string>("L001", "Cash 4 Trash") },
            { "Scene-02.03", new KeyValuePair<string,string>("L002", "No Sammich For You") },
            { "Scene-03.03", new KeyValuePair<string,string>("L003", "Tunnel Rat") },
            { "Scene-04.03", new KeyValuePair<string,string>("L004", "Four No More") },
            { "Scene-05.03", new KeyValuePair<string,string>("L005", "Well Done") },
            { "Scene-06.03", new KeyValuePair<string,string>("L006", "Special Delivery") },
            { "Scene-07.03", new KeyValuePair<string,string>("L007", "Sci-Fi Guy") },
        };

        if (levelEndAchievements.ContainsKey(Application.loadedLevelName))
        {
            AchievementTracker.Instance.Add(levelEndAchievements[Application.loadedLevelName].Key, levelEndAchievements[Application.loadedLevelName].Value);
        }

		// Shows the cinema view for 5 seconds, then the end-level view for 5 seconds.
		Instance.uiOverlayReference.state = UIOverlay.UIState.UI_CINEMA;
        yield return new WaitForSeconds(5);
		Instance.uiOverlayReference.state = UIOverlay.UIState.UI_ENDLEVEL;
	    yield return new WaitForSeconds(5);
    }

	/// <summary>
	/// Raises LevelLoadStarted at once, then loads after a default delay of 0.5 seconds.
	/// </summary>
	public void LoadLevel()
	{
		OnLevelLoadStarted(gameObject);

		StartCoroutine(DoLoadLevel(0.5f));
	}

	public void LoadLevel(float delay)
	{
		OnLevelLoadStarted(gameObject);

		StartCoroutine(DoLoadLevel(delay));
	}

	private IEnumerator DoLoadLevel(float delay)
	{
		yield return new WaitForSeconds(delay);
		// Loads nextLevel asynchronously. The two logs only report the state right after the call.
		AsyncOperation async = Application.LoadLevelAsync(nextLevel);
		Debug.Log(async.progress);
		
		Debug.Log(Application.isLoadingLevel);
	}
    
    public void OnObjectDestroyed(GameObject sender)
	{
		// The null check skips raising the event when there are no subscribers.
		if (ObjectDestroyed != null)
        	ObjectDestroyed(sender);
	}

	public void OnLevelLoadStarted(GameObject sender)
	{
		if (LevelLoadStarted != null)
			LevelLoadStarted(sender);
	}

    /// <summary>
    /// Reads Conf/balancing as JSON. Each of seven arrays holds keyframe objects with time, value,
    /// inTangent and outTangent, and becomes one AnimationCurve. All seven keys must be present, or
    /// the foreach over a null list throws.
    /// </summary>
    public static void LoadCurveData(){
        TextAsset tFile = (TextAsset) Resources.Load("Conf/balancing");
        Hashtable data = (Hashtable) Procurios.Public.JSON.JsonDecode(tFile.text);
        ArrayList moveSpeedList = (ArrayList) data["moveSpeed"];
        ArrayList healthList = (ArrayList) data["healthValue"];
        ArrayList shieldCapacityList = (ArrayList) data["shieldCapacity"];
        ArrayList shieldRecoveryList = (ArrayList) data["shieldRecovery"];
        ArrayList collisionList = (ArrayList) data["collisionDamage"];
        ArrayList weaponList = (ArrayList) data["weaponDamage"];
        ArrayList armorList = (ArrayList) data["armorRating"];

        moveSpeed = new AnimationCurve();
        foreach(Hashtable keyData in moveSpeedList){
            Keyframe key = new Keyframe();
            key.time = (float)((double)keyData["time"]);
            key.value = (float)((double)keyData["value"]);
            key.inTangent = (float)((double)keyData["inTangent"]);
            key.outTangent = (float)((double)keyData["outTangent"]);
            moveSpeed.AddKey(key);
        }

        healthValue = new AnimationCurve();
        foreach(Hashtable keyData in healthList){
            Keyframe key = new Keyframe();
            key.time = (float)((double)keyData["time"]);
            key.value = (float)((double)keyData["value"]);
            key.inTangent = (float)((double)keyData["inTangent"]);
            key.outTangent = (float)((double)keyData["outTangent"]);
            healthValue.AddKey(key);
        }

        shieldCapacity = new AnimationCurve();
        foreach(Hashtable keyData in shieldCapacityList){
            Keyframe key = new Keyframe();
            key.time = (float)((double)keyData["time"]);
            key.value = (float)((double)keyData["value"]);
            key.inTangent = (float)((double)keyData["inTangent"]);
            key.outTangent = (float)((double)keyData["outTangent"]);
            shieldCapacity.AddKey(key);
        }

        shieldRecovery = new AnimationCurve();
        foreach(Hashtable keyData in shieldRecoveryList){
            Keyframe key = new Keyframe();
            key.time = (float)((double)keyData["time"]);
            key.value = (float)((double)keyData["value"]);
            key.inTangent = (float)((double)keyData["inTangent"]);
            key.outTangent = (float)((double)keyData["outTangent"]);
            shieldRecovery.AddKey(key);
        }

        collisionDamage = new AnimationCurve();
        foreach(Hashtable keyData in collisionList){
            Keyframe key = new Keyframe();
            key.time = (float)((double)keyData["time"]);
            key.value = (float)((double)keyData["value"]);
            key.inTangent = (float)((double)keyData["inTangent"]);
            key.outTangent = (float)((double)keyData["outTangent"]);
            collisionDamage.AddKey(key);
        }

        weaponDamage = new AnimationCurve();
        foreach(Hashtable keyData in weaponList){
            Keyframe key = new Keyframe();
            key.time = (float)((double)keyData["time"]);
            key.value = (float)((double)keyData["value"]);
            key.inTangent = (float)((double)keyData["inTangent"]);
            key.outTangent = (float)((double)keyData["outTangent"]);
            weaponDamage.AddKey(key);
        }

        armorRating = new AnimationCurve();
        foreach(Hashtable keyData in armorList){
            Keyframe key = new Keyframe();
            key.time = (float)((double)keyData["time"]);
            key.value = (float)((double)keyData["value"]);
            key.inTangent = (float)((double)keyData["inTangent"]);
            key.outTangent = (float)((double)keyData["outTangent"]);
            armorRating.AddKey(key);
        }
    }

	/// <summary>
	/// Only pods with a PodBehavior count; others are skipped. The player must have a TrainBehavior
	/// in its children.
	/// </summary>
	private void RedeemPods(){
		TrainBehavior train = GameController.Instance.playerReference.GetComponentInChildren<TrainBehavior>();
        foreach (GameObject pod in train.pods)
        {
            PodBehavior b = pod.GetComponent<PodBehavior>();
            if (b != null)
            {
                GameController.Instance.fame += b.astronautCount;
            }
        }
	}

    public void Pause()
    {
        if(uiOverlayReference == null) {
            Debug.Log("UI Overlay Reference is null");
            return;
        }
        uiOverlayReference.state = UIOverlay.UIState.UI_PAUSE;
        // Remembers the scale before zeroing it, so a slowed 0.5 comes back on Unpause. Calling
        // Pause again while paused would store 0.
        _originalTimeScale = Time.timeScale;
        MetaSFX.Instance.PauseGame();
        Time.timeScale = 0;
    }

    public void Unpause()
    {
        if(uiOverlayReference == null) {
            Debug.Log("UI Overlay Reference is null");
            return;
        }
        uiOverlayReference.state = UIOverlay.UIState.UI_HUD;
        MetaSFX.Instance.UnPauseGame();
        Time.timeScale = _originalTimeScale;
    }

    public bool IsPaused
    {
        get
        {
            // True whenever the time scale is zero, whatever set it.
            return Time.timeScale == 0;
        }
    }

    public void UpdatePodCount(int i)
    {
        // The per-level count accepts negative steps, while the total only grows. +3 then -1 gives
        // podsAdded 2 and totalPodsAdded 3.
        podsAdded += i;
        if (i > 0)
        {
            totalPodsAdded += i;
        }
    }

    public void UpdateAstronautCount(int i)
    {
        astronautCount += i;
        if (i > 0)
        {
            totalAstronautCount += i;
        }
    }

    public void UpdateCoins(int i)
    {
        coinsAdded += i;
        if (i > 0)
        {
            totalCoinsAdded += i;
        }
    }

    public void UpdateAstronautsKilled(int i)
    {
        astronautsKilled += i;
    }
    
    public void UpdateAstronautsSuffocated(int i)
    {
        astronautsSuffocated += i;
    }
}
