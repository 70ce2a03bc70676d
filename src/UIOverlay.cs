/*
 * Builds an off-screen orthographic camera that renders the HUD and the menu panels into a
 * screen-sized render texture, which OnGUI then draws over the whole screen. Awake creates the
 * container, the panel groups (through SetupUIPanels), the camera, the texture and the HUD
 * widgets. Start records the starting health and shields and registers this component with
 * GameController. Each Update, the current state picks which panel group slides to its origin and
 * which slide away to the offsets from GroupPosition; only the HUD state refreshes the counters,
 * the bars, the nearest-enemy line and the damage effects. The title and character text lists work
 * as first-in, first-out queues in which only the head item is activated.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIOverlay : MonoBehaviour {
	/// <summary>
	/// Each value except UI_CINEMA has a panel group of its own. UI_CINEMA sends every group to its
	/// off-screen position.
	/// </summary>
	public enum UIState {
		UI_HUD,
		UI_UPGRADE,
		UI_ENDLEVEL,
		UI_GAMEOVER,
		UI_PAUSE,
		UI_WIN,
		UI_CINEMA,
		UI_FAME,
	}

	/// <summary>
	/// Only when this is true does UpdateNearestIndicator draw the line to the nearest enemy and
	/// show the distance text.
	/// </summary>
	public bool isDebugging;
	public GameObject upgradeBackgroundPanel;
	public GameObject endLevelBackgroundPanel;
	public GameObject gameOverBackgroundPanel;
	/// <summary>
	/// Read every Update to decide which group slides in. This class never writes it; it is public
	/// so other code can set it.
	/// </summary>
	public UIState state;
	/// <summary>
	/// The screen rectangle that OnGUI last drew into. It starts with zero width, so the first
	/// OnGUI call always resizes the texture. OnDrawGizmos also uses it to size its box.
	/// </summary>
	private Rect cachedRect;
	/// <summary>
	/// Found in Awake by the child name "Proximity". UpdateNearestIndicator writes to it in both of
	/// its branches, so such a child must exist.
	/// </summary>
	private TextMesh proximityText;
	/// <summary>
	/// These three lists are replaced with empty ones in Awake, so any values set in the inspector
	/// are discarded.
	/// </summary>
	public List<GameObject> podMenus;
	public List<GameObject> titleTextItems;
	public List<GameObject> characterTextItems;
	private GameObject parametricsContainer;

	private Camera parametricsCamera;
	private RenderTexture parametricsTexture;

	private GameObject nearestIndicator;
	private GameObject cashTextObject;
	private GameObject cashIconObject;

	private GameObject fameTextObject;
	private GameObject fameIconObject;

	private GameObject healthBarObject;
	private GameObject shieldBarObject;

	/// <summary>
	/// Pop multipliers for the cash and fame text. They are set to pointScaleFactor while the shown
	/// number is still counting, and otherwise decay toward 1.
	/// </summary>
	private float aCashSize;
	private float aRepSize;
	private Vector3 baseCashScale;
	private Vector3 baseRepScale;
	private Vector3 cashScale;
	private Vector3 repScale;
	/// <summary>
	/// The numbers on screen, eased toward the real cash and astronaut count a little each frame,
	/// so changes count up instead of jumping.
	/// </summary>
	private float oldCash;
	private float oldRep;
	private float oldHealth;
	private float oldShield;
	/// <summary>
	/// The x-scale a bar has at full value. Awake sets both to 8.
	/// </summary>
	private float baseHealthWidth;
	private float baseShieldWidth;

	public Color healthBarColor = Color.red;
	public Color shieldBarColor = Color.cyan;
	public Color cashColor = Color.yellow;
	public Color fameColor = Color.green;
	private Color uiBaseColor;
	private string newCashString = string.Empty;
	private string newRepString = string.Empty;
	private string cashString = string.Empty;
	private string repString = string.Empty;

	public float pointScaleFactor = 2.0f;

	public Transform CashText {
		get { return cashTextObject.transform; }
	}

	/// <summary>
	/// Time between Updates, measured with realtimeSinceStartup so Time.timeScale has no effect on
	/// it. _deltaStart begins at -1, so the first frame gets a large step of realtimeSinceStartup +
	/// 1.
	/// </summary>
	private float _deltaStart = -1.0f;
	private float _deltaTime = -1.0f;
	/// <summary>
	/// The health and shields seen on the last change. UpdateUIEffects compares them with the
	/// current values to detect damage.
	/// </summary>
	private float previousHealth;
	private float previousShields;
	public float uiShakeFactor = 1f;
	private GameObject uiDamageParticlesLeft;
	private GameObject uiDamageParticlesRight;
	public Color uiHealColor = Color.cyan;
	public Color uiDamageColor = Color.red;

	public GameObject hudGroup;
	public GameObject upgradeGroup;
	public GameObject endLevelGroup;
	public GameObject gameOverGroup;
	public GameObject pauseGroup;
	public GameObject winGroup;
	public GameObject famePanel;
	public GameObject famePanelGroup;

	/// <summary>
	/// GameController.Instance must exist by now. The reference set here is what GeneratePodDot
	/// reads back to find the cash text.
	/// </summary>
	private void Start ()
	{
		previousShields = GameController.Instance.shields;
		previousHealth = GameController.Instance.health;
		GameController.Instance.uiOverlayReference = this;
	}
	
	/// <summary>
	/// Spawns a dot at the overlay spot that matches a world position, and aims it at the cash
	/// counter. It is green when isPositive is true and red otherwise.
	/// </summary>
	public void GeneratePodDot(Vector3 podLocation, bool isPositive) {
		var podDot = (GameObject)Instantiate(Resources.Load ("Prefabs/PodDot_Prefab"));
		// Jitter of up to ±5 on x and z, so dots spawned together do not overlap.
		podLocation.x += UnityEngine.Random.Range (-5f, 5f);
		podLocation.z += UnityEngine.Random.Range (-5f, 5f);
		// The world point is projected to screen space by the main camera and then back into
		// overlay space by parametricsCamera, so the dot appears over the same pixel.
		var screenPoint = Camera.main.WorldToScreenPoint(podLocation);
		screenPoint = parametricsCamera.ScreenToWorldPoint(screenPoint);
		// The container is turned 180° about y, so the camera looks down negative world z. Camera
		// z minus 10 is therefore 10 units in front of it, inside the -10..30 clip range.
		screenPoint.z = parametricsCamera.transform.position.z - 10f;
		podDot.transform.position = screenPoint;
		podDot.GetComponent<PodDot>().endPosition = GameController.Instance.uiOverlayReference.CashText.position;

		if (isPositive) {
			podDot.GetComponentInChildren<MeshRenderer>().material.color = Color.green;
		} else {
			podDot.GetComponentInChildren<MeshRenderer>().material.color = Color.red;
		}
	}

	/// <summary>
	/// Runs before Start and builds every overlay object. Later methods assume all of these objects
	/// exist.
	/// </summary>
	private void Awake ()
	{
		podMenus = new List<GameObject>();
		titleTextItems = new List<GameObject>();
		characterTextItems = new List<GameObject>();
		// If more than one child is named "Proximity", the last match wins.
		var components = this.gameObject.GetComponentsInChildren<TextMesh>();
		foreach (var item in components) {
			if (item.gameObject.name == "Proximity") 
				proximityText = item;
		}
		this.baseHealthWidth = 8f;
		this.baseShieldWidth = 8f;

		// A newly created component has no texture, so this block runs once per instance.
		if (parametricsTexture == null) {
			parametricsContainer = new GameObject();
			parametricsContainer.name = "Parametrics";

			// Setup Overlay GUI PRefabs...
			SetupUIPanels();

			// The container has no parent. It sits at world (0, 500, -4000), away from the play
			// area, and is turned 180° about y.
			var containerPosition = Vector3.forward * -4000f;
			containerPosition.y = 500f;
			parametricsContainer.transform.localPosition = containerPosition; // For the UO1 layout 
			parametricsContainer.transform.localRotation = Quaternion.Euler (0f, 180f, 0f);

			// TESTING AREA
			uiDamageParticlesLeft = (GameObject)Instantiate(Resources.Load("Prefabs/UIDamageParticles_Prefab"));
			uiDamageParticlesLeft.transform.parent = hudGroup.transform;
			uiDamageParticlesLeft.transform.localPosition = new Vector3(-135f, 0f, 6f);
			uiDamageParticlesLeft.transform.localRotation = Quaternion.Euler(270f, 180f, 0f);

			uiDamageParticlesRight = (GameObject)Instantiate(Resources.Load("Prefabs/UIDamageParticles_Prefab"));
			uiDamageParticlesRight.transform.parent = hudGroup.transform;
			uiDamageParticlesRight.transform.localPosition = new Vector3(135f, 0f, 6f);
			uiDamageParticlesRight.transform.localRotation = Quaternion.Euler(270f, 0f, 0f);

			// END TESTING AREA
			var cameraObject = new GameObject();
			parametricsCamera = cameraObject.AddComponent<Camera>();
			parametricsCamera.gameObject.name = "parametricsCamera";
			cameraObject.transform.parent = parametricsContainer.transform;
			cameraObject.transform.localPosition = Vector3.zero;
			cameraObject.transform.localRotation = Quaternion.Euler (0f, 360f, 0f);
			parametricsCamera.gameObject.AddComponent<Jostle>();
			parametricsCamera.gameObject.GetComponent<Jostle>().intensity = 20f;

			// Screen-sized colour texture with a 24-bit depth buffer. OnGUI resizes it when the
			// screen width changes.
			parametricsTexture = new RenderTexture (Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
			parametricsCamera.targetTexture = parametricsTexture;
			parametricsCamera.orthographic = true;
			parametricsCamera.transform.parent = parametricsContainer.transform;
			// An orthographic camera accepts a negative near plane, so objects slightly behind it
			// still render.
			parametricsCamera.nearClipPlane = -10f;
			parametricsCamera.farClipPlane = 30f;

			// A two-point world-space line from the player to the nearest enemy. Its
			// localPosition.z sets the depth used in UpdateNearestIndicator.
			nearestIndicator = new GameObject();
			var lr = nearestIndicator.AddComponent<LineRenderer>();
			lr.SetVertexCount(2);
			lr.useWorldSpace = true;
			lr.SetWidth(1f, 1f);
			lr.material = (Material)Resources.Load ("Materials/EnergyLineHard", typeof(Material));
			// The local position is set before the parent is assigned. Assigning a parent keeps
			// the world position, so afterwards the local position is the world origin seen from
			// hudGroup.
			nearestIndicator.transform.localPosition = Vector3.zero;
			nearestIndicator.transform.parent = hudGroup.transform; // DANGER
		} // End if for checking parametrics texture

		// The cash row sits in the HUD. UpdatePoints overwrites its x every HUD frame, while y and
		// z stay as set here. The icon is 0.1 nearer the camera than the text.
		cashTextObject = (GameObject)Instantiate(Resources.Load("Prefabs/CashText_Prefab"));
		cashTextObject.transform.parent = hudGroup.transform;
		cashTextObject.transform.localPosition = new Vector3(125, 95f, 9.8f);
		cashTextObject.GetComponentInChildren<MeshRenderer>().material.SetColor("_Color", cashColor);
		cashScale = Vector3.one;
		baseCashScale = Vector3.one;
		cashIconObject = (GameObject)Instantiate(Resources.Load("Prefabs/CashIcon_Prefab"));
		cashIconObject.transform.parent = hudGroup.transform;
		cashIconObject.transform.localPosition = new Vector3(128.5f, 95f, 9.7f);
		cashIconObject.transform.localScale = Vector3.one * 6.5f;
		cashIconObject.GetComponentInChildren<MeshRenderer>().material.SetColor("_TintColor", cashColor);

		// The fame row reuses the cash text prefab, 8 units lower and tinted with fameColor.
		fameTextObject = (GameObject)Instantiate(Resources.Load("Prefabs/CashText_Prefab"));
		fameTextObject.transform.parent = hudGroup.transform;
		fameTextObject.transform.localPosition = new Vector3(125, 87f, 9.8f);
		fameTextObject.GetComponentInChildren<MeshRenderer>().material.SetColor("_Color", fameColor);
		repScale = Vector3.one;
		baseRepScale = Vector3.one;
		fameIconObject = (GameObject)Instantiate(Resources.Load("Prefabs/FameIcon_Prefab"));
		fameIconObject.transform.parent = hudGroup.transform;
		fameIconObject.transform.localPosition = new Vector3(128.5f, 87f, 9.7f);
		fameIconObject.transform.localScale = Vector3.one * 6.5f;
		fameIconObject.GetComponentInChildren<MeshRenderer>().material.SetColor("_TintColor", fameColor);

		// The bars start at x-scale 10. UpdateHealth and UpdateShields then ease them toward their
		// fraction of 8.
		shieldBarObject = (GameObject)Instantiate(Resources.Load("Prefabs/Bar_Prefab"));
		shieldBarObject.GetComponentInChildren<MeshRenderer>().material.SetColor("_Emission", shieldBarColor);
		shieldBarObject.transform.parent = hudGroup.transform;
		shieldBarObject.transform.localPosition = new Vector3(-131.5f, 87f, 9f);
		shieldBarObject.transform.localScale = new Vector3(10f, 1f, 1f);

		healthBarObject = (GameObject)Instantiate(Resources.Load("Prefabs/Bar_Prefab"));
		healthBarObject.GetComponentInChildren<MeshRenderer>().material.SetColor("_Emission", healthBarColor);
		healthBarObject.transform.parent = hudGroup.transform;
		healthBarObject.transform.localPosition = new Vector3(-131.5f, 96f, 9f);
		healthBarObject.transform.localScale = new Vector3(10f, 1f, 1f);
	}

	/// <summary>
	/// Each group is an empty object under the container, placed at its "out" offset so nothing
	/// shows until Update slides one in. It needs parametricsContainer to exist, which is why Awake
	/// calls it after creating the container.
	/// </summary>
	private void SetupUIPanels() {
		this.hudGroup = new GameObject();
		this.hudGroup.transform.parent = this.parametricsContainer.transform;
		this.hudGroup.name = "hudGroup";
		this.hudGroup.transform.localPosition = GroupPosition("out", UIState.UI_HUD);

		this.winGroup = new GameObject();
		this.winGroup.transform.parent = this.parametricsContainer.transform;
		this.winGroup.name = "winGroup";
		this.winGroup.transform.localPosition = GroupPosition("out", UIState.UI_WIN);
		
		this.upgradeGroup = new GameObject();
		this.upgradeGroup.transform.parent = this.parametricsContainer.transform;
		this.upgradeGroup.name = "upgradeGroup";
		this.upgradeGroup.transform.localPosition = GroupPosition("out", UIState.UI_UPGRADE);
		
		// UPGRADE GROUP OBJECTS
		// BACKGROUND PANEL
		this.upgradeBackgroundPanel = (GameObject)Instantiate(Resources.Load("Prefabs/User Interface/InGameGUIPanelBg_Prefab"));
		this.upgradeBackgroundPanel.transform.parent = this.upgradeGroup.transform;
		this.upgradeBackgroundPanel.transform.localScale = Vector3.one * 60f;
		this.upgradeBackgroundPanel.transform.localPosition = new Vector3(0f, 0f, 5f);
		// Starting text only. The UI_UPGRADE branch of Update rewrites it every frame with a "Cash
		// on Hand" prefix.
		TextMesh moneyDisplay = this.upgradeBackgroundPanel.GetComponentInChildren<TextMesh>();
		moneyDisplay.text = string.Format("${0}", GameController.Instance.money);
		
		// UPGRADE BUTTON LEFT
		var upgradeButton1 = (GameObject)Instantiate(Resources.Load ("Prefabs/User Interface/UpgradeButton_Prefab"));
		upgradeButton1.GetComponent<UpgradeButton>().upgradeType = UpgradeButton.UpgradeType.WEAPONS;
		upgradeButton1.transform.parent = this.upgradeBackgroundPanel.transform;
		// The three buttons sit at x = -1.25, 0 and +1.25 in panel units. The panel itself is
		// scaled by 60.
		upgradeButton1.transform.localPosition = Vector3.left * 1.25f + Vector3.up * 0.2f;
		upgradeButton1.transform.localScale = Vector3.one * 0.3f;
		
		// UPGRADE BUTTON CENTER
		var upgradeButton2 = (GameObject)Instantiate(Resources.Load ("Prefabs/User Interface/UpgradeButton_Prefab"));
		upgradeButton2.GetComponent<UpgradeButton>().upgradeType = UpgradeButton.UpgradeType.SHIELDS;
		upgradeButton2.transform.parent = this.upgradeBackgroundPanel.transform;
		upgradeButton2.transform.localPosition = Vector3.zero + Vector3.up * 0.2f;
		upgradeButton2.transform.localScale = Vector3.one * 0.3f;
		
		// UPGRADE BUTTON RIGHT
		var upgradeButton3 = (GameObject)Instantiate(Resources.Load ("Prefabs/User Interface/UpgradeButton_Prefab"));
		upgradeButton3.GetComponent<UpgradeButton>().upgradeType = UpgradeButton.UpgradeType.MOVE;
		upgradeButton3.transform.parent = this.upgradeBackgroundPanel.transform;
		upgradeButton3.transform.localPosition = Vector3.left * -1.25f + Vector3.up * 0.2f;
		upgradeButton3.transform.localScale = Vector3.one * 0.3f;
		
		// CONTINUE BUTTON
		var upgradeContinueButton = (GameObject)Instantiate(Resources.Load ("Prefabs/User Interface/ContinueButton_Prefab"));
		upgradeContinueButton.transform.parent = this.upgradeGroup.transform;
		upgradeContinueButton.transform.localPosition = new Vector3(60f, -50f, 5f);
		upgradeContinueButton.transform.localScale = Vector3.one * 20f;
		// The continue button carries UI_CINEMA as its target state.
		UIStateButton upgradeContinue = upgradeContinueButton.AddComponent<UIStateButton>();
		upgradeContinue.state = UIState.UI_CINEMA;
		// Applies the first selected UpgradeButton under upgradeGroup. If no button is selected,
		// no upgrade runs, but the save and the level load below still happen.
		upgradeContinue.clickCallback = () => {
			/* upgrade stuff goes here */
			var buttons = this.upgradeGroup.GetComponentsInChildren<UpgradeButton>();
			UpgradeButton selectedButton = null;
			foreach (var button in buttons) {
				if (button.isSelected) {
					selectedButton = button;
					break;
				}
			}

			if (selectedButton != null) {
				// Starts as FailError, so an upgrade type that no case matches is logged as the
				// generic failure.
				UpgradeBehavior.UpgradeResults result = UpgradeBehavior.UpgradeResults.FailError;
				switch (selectedButton.upgradeType) {
					case UpgradeButton.UpgradeType.WEAPONS:
						result = GameController.Instance.playerReference.GetComponent<PlayerWeaponUpgrade>().Upgrade();
						break;

					case UpgradeButton.UpgradeType.SHIELDS:
						result = GameController.Instance.playerReference.GetComponent<PlayerShieldUpgrade>().Upgrade();
						break;

					case UpgradeButton.UpgradeType.MOVE:
						result = GameController.Instance.playerReference.GetComponent<PlayerSpeedUpgrade>().Upgrade();
						break;
				}
				switch (result) {
					case UpgradeBehavior.UpgradeResults.Success:
							Debug.Log ("Upgrade successful");
							break;

					case UpgradeBehavior.UpgradeResults.FailMoney:
						Debug.Log ("Upgrade failed: not enough money");
						break;

					case UpgradeBehavior.UpgradeResults.FailMaxUpgrade:
						Debug.Log ("Upgrade failed: already upgraded to max");
						break;

					case UpgradeBehavior.UpgradeResults.FailError:
						Debug.Log ("Upgrade failed: some other error?");
						break;
				}
			}
			// Save and LoadLevel run whatever the upgrade result was.
			GameController.Instance.Save ();
			GameController.Instance.LoadLevel();
		};

		// END LEVEL MENU
		this.endLevelGroup = new GameObject();
		this.endLevelGroup.transform.parent = this.parametricsContainer.transform;
		this.endLevelGroup.name = "endLevelGroup";
		this.endLevelGroup.transform.localPosition = GroupPosition("out", UIState.UI_ENDLEVEL);
		
		// CONTINUE BUTTON
		var endLevelContinueButton = (GameObject)Instantiate(Resources.Load ("Prefabs/User Interface/ContinueButton_Prefab"));
		endLevelContinueButton.transform.parent = this.endLevelGroup.transform;
		endLevelContinueButton.transform.localPosition = new Vector3(60f, -50f, 5f);
		endLevelContinueButton.transform.localScale = Vector3.one * 20f;
		UIStateButton endLevelContinue = endLevelContinueButton.AddComponent<UIStateButton>();
		// The continue targets chain end level → fame → upgrade → cinema. This callback only logs.
		endLevelContinue.state = UIState.UI_FAME;
		endLevelContinue.clickCallback = () => {
			// This used to go to upgrade now goes to Fame
			Debug.Log("What the what?");
		};
		
		this.endLevelBackgroundPanel = (GameObject)Instantiate(Resources.Load("Prefabs/User Interface/EndLevelPanel"));
		this.endLevelBackgroundPanel.transform.parent = this.endLevelGroup.transform;
		this.endLevelBackgroundPanel.transform.localScale = Vector3.one * 60f;
		this.endLevelBackgroundPanel.transform.localPosition = new Vector3(0f, 0f, 5f);

		// FAME MENU
		this.famePanelGroup = new GameObject();
		this.famePanelGroup.transform.parent = this.parametricsContainer.transform;
		this.famePanelGroup.name = "famePanelGroup";
		this.famePanelGroup.transform.localPosition = GroupPosition("out", UIState.UI_FAME);

		this.famePanel = (GameObject)Instantiate(Resources.Load("Prefabs/User Interface/FamePanel"));
		this.famePanel.transform.parent = this.famePanelGroup.transform;
		this.famePanel.transform.localScale = Vector3.one * 60f;
		this.famePanel.transform.localPosition = new Vector3(0f, 0f, 5f);

		// CONTINUE BUTTON
		var fameContinueButton = (GameObject)Instantiate(Resources.Load ("Prefabs/User Interface/ContinueButton_Prefab"));
		fameContinueButton.transform.parent = this.famePanelGroup.transform;
		fameContinueButton.transform.localPosition = new Vector3(60f, -50f, 5f);
		fameContinueButton.transform.localScale = Vector3.one * 20f;
		UIStateButton fameContinue = fameContinueButton.AddComponent<UIStateButton>();
		// Leads to the upgrade screen and has no callback.
		fameContinue.state = UIState.UI_UPGRADE;


		// GAMEOVER MENU
		this.gameOverGroup = new GameObject();
		this.gameOverGroup.transform.parent = this.parametricsContainer.transform;
		this.gameOverGroup.name = "gameOverGroup";
		this.gameOverGroup.transform.localPosition = GroupPosition("out", UIState.UI_GAMEOVER);
		
		this.gameOverBackgroundPanel = (GameObject)Instantiate(Resources.Load("Prefabs/User Interface/InGameGUIPanelBg_Prefab"));
		this.gameOverBackgroundPanel.transform.parent = this.gameOverGroup.transform;
		this.gameOverBackgroundPanel.transform.localScale = Vector3.one * 60f;
		this.gameOverBackgroundPanel.transform.localPosition = new Vector3(0f, 0f, 5f);
		
		var gameOverText = (GameObject)Instantiate(Resources.Load("Prefabs/User Interface/GameOverText_Prefab"));
		gameOverText.transform.parent = this.gameOverBackgroundPanel.transform;
		gameOverText.transform.localPosition = Vector3.zero;
		
		// PAUSE MENU
		this.pauseGroup = new GameObject();
		this.pauseGroup.transform.parent = this.parametricsContainer.transform;
		this.pauseGroup.name = "pauseGroup";
		this.pauseGroup.transform.localPosition = GroupPosition("out", UIState.UI_PAUSE);
		
		
		var pausePanel = (GameObject)Instantiate(Resources.Load("Prefabs/User Interface/PauseScreen_Prefab"));
		pausePanel.transform.parent = this.pauseGroup.transform;
		pausePanel.transform.localPosition = Vector3.zero;
		// Unpauses before loading the MainMenu scene, so the paused state does not carry into the
		// next scene.
		pausePanel.GetComponentInChildren<UITextButton>().OnClick += delegate(UITextButton button) {
			GameController.Instance.Unpause();
			Application.LoadLevel("MainMenu");
		};

			// A point light over the panels. It starts dark, and ShowUILamp fades it in or out.
			GameObject lampObject = new GameObject();
			lampObject.transform.parent = this.parametricsContainer.transform;
			lampObject.transform.localPosition = Vector3.forward * -60f + Vector3.up * 75f;
			uiLamp = lampObject.AddComponent<Light>();
			uiLamp.intensity = 0;
			uiLamp.range = 500f;
			
	}

	// USED TO PUSH POD OBJECTS TO THE STACK
	public void RegisterMenu(GameObject aMenu) {
		foreach (GameObject otherMenu in podMenus) {
			if (otherMenu.GetInstanceID() == aMenu.GetInstanceID()) {
				return;
			}
		}
		podMenus.Add(aMenu);
	}

	/// <summary>
	/// Ignores duplicates, then appends and activates the head. A new item only becomes active when
	/// it is already at the head.
	/// </summary>
	public void PushTitleText(GameObject titleTextItem) {
		foreach (GameObject item in titleTextItems) {
			if (item.GetInstanceID() == titleTextItem.GetInstanceID()) {
				return;
			}
		}
		titleTextItems.Add(titleTextItem);
		if (titleTextItems.Count > 0) titleTextItems[0].GetComponent<TitleText>().textActive = true;
	}

	/// <summary>
	/// The head leaves the list at once, but the object is destroyed only 0.75 s later. The next
	/// item is activated straight away.
	/// </summary>
	public void PopTitleText() {
		if (titleTextItems.Count > 0) {
			
			var victim = titleTextItems[0];

			Destroy (victim, 0.75f);

			titleTextItems.RemoveAt(0);
			if (titleTextItems.Count > 0) titleTextItems[0].GetComponent<TitleText>().textActive = true;
		}
	}

	/// <summary>
	/// Ignores duplicates, then appends. When the new item is named "MainCharacter" and others were
	/// queued, the head's ticker is set to -0.01 before the head is activated.
	/// </summary>
	public void PushCharacterText(GameObject characterTextItem) {
		foreach (GameObject item in characterTextItems) {
			if (item.GetInstanceID() == characterTextItem.GetInstanceID()) {
				return;
			}	
		}
		characterTextItems.Add(characterTextItem);
		if (characterTextItems.Count > 0) { 
			if ((characterTextItem.GetComponent<CharacterText>().characterTextName == "MainCharacter") && (characterTextItems.Count > 1)) { 
				characterTextItems[0].GetComponent<CharacterText>().ticker = -0.01f;
			}
			characterTextItems[0].GetComponent<CharacterText>().textActive = true;
		}
	}

	/// <summary>
	/// Unlike PopTitleText, this destroys the head at once, with no delay.
	/// </summary>
	public void PopCharacterText() {
		if (characterTextItems.Count > 0) {
			
			var victim = characterTextItems[0];
			Destroy(victim);
			characterTextItems.RemoveAt(0);
			if (characterTextItems.Count > 0) { 
				Debug.Log ("Firing next item in CA Text List");
				characterTextItems[0].GetComponent<CharacterText>().textActive = true;
			}
		}
	}

	/// <summary>
	/// Editor-only box at the overlay's position, shifted 5 units along negative world z and sized
	/// to 0.37 of the last screen rectangle.
	/// </summary>
	void OnDrawGizmos() {
		if (parametricsContainer != null) {
			Gizmos.DrawWireCube(parametricsContainer.transform.position - Vector3.forward * 5, new Vector3(cachedRect.width * 0.37f, cachedRect.height * 0.37f, 10f));
		}
	}

	/// <summary>
	/// Does nothing until both a player and a main camera exist. In that case _deltaStart is not
	/// refreshed, so the first frame afterwards gets a long step.
	/// </summary>
	void Update () {
		if (GameController.Instance.playerReference == null || Camera.mainCamera == null) {
				return;
		}

		// The time since the previous completed Update. It drives the HUD and pause slides.
		_deltaTime = Time.realtimeSinceStartup - _deltaStart;

		switch(this.state) {
			case UIState.UI_CINEMA:
				PlayHudGroup("out");
				PlayWinGroup("out");
				PlayEndLevelGroup("out");
				PlayUpgradeGroup("out");
				PlayPauseGroup("out");
				PlayGameOverGroup("out");
				PlayFameGroup("out");
				break;

			case UIState.UI_HUD:
				PlayHudGroup("in");
				PlayWinGroup("out");
				PlayEndLevelGroup("out");
				PlayUpgradeGroup("out");
				PlayPauseGroup("out");
				PlayGameOverGroup("out");
				PlayFameGroup("out");
				UpdateNearestIndicator();
				UpdatePoints();
				UpdateHealth();
				UpdateShields();
				UpdateUIEffects();
				// Only the HUD, game over and upgrade states touch the lamp. Other states leave
				// its intensity as it was.
				this.ShowUILamp(false);
				break;

			case UIState.UI_PAUSE:
				PlayHudGroup("out");
				PlayWinGroup("out");
				PlayEndLevelGroup("out");
				PlayUpgradeGroup("out");
				PlayPauseGroup("in");
				PlayGameOverGroup("out");
				PlayFameGroup("out");
				break;

			case UIState.UI_GAMEOVER:
				PlayHudGroup("out");
				PlayWinGroup("out");
				PlayEndLevelGroup("out");
				PlayUpgradeGroup("out");
				PlayPauseGroup("out");
				PlayGameOverGroup("in");
				PlayFameGroup("out");
				this.ShowUILamp(true);
				break;

			case UIState.UI_UPGRADE:
				PlayHudGroup("out");
				PlayWinGroup("out");
				PlayEndLevelGroup("out");
				PlayUpgradeGroup("in");
				PlayPauseGroup("out");
				PlayGameOverGroup("out");
				PlayFameGroup("out");
				this.ShowUILamp(true);
				// Refreshed every frame, so the cash shown is current while the upgrade screen is
				// open.
				TextMesh moneyDisplay = this.upgradeBackgroundPanel.GetComponentInChildren<TextMesh>();
				moneyDisplay.text = "Cash on Hand: " + string.Format("${0}", GameController.Instance.money);
				break;

			case UIState.UI_ENDLEVEL:
				PlayHudGroup("out");
				PlayWinGroup("out");
				PlayEndLevelGroup("in");
				PlayUpgradeGroup("out");
				PlayPauseGroup("out");
				PlayGameOverGroup("out");
				PlayFameGroup("out");
				break;

			case UIState.UI_FAME:
				PlayHudGroup("out");
				PlayWinGroup("out");
				PlayEndLevelGroup("out");
				PlayUpgradeGroup("out");
				PlayPauseGroup("out");
				PlayGameOverGroup("out");
				PlayFameGroup("in");
				break;

			case UIState.UI_WIN:
				PlayHudGroup("out");
				PlayWinGroup("in");
				PlayEndLevelGroup("out");
				PlayUpgradeGroup("out");
				PlayPauseGroup("out");
				PlayGameOverGroup("out");
				PlayFameGroup("out");
				break;
		}

		_deltaStart = Time.realtimeSinceStartup;
	}

	private Light uiLamp;
	public bool menuOpen;
	/// <summary>
	/// While shown, the intensity eases toward sin(time)+1.5, which swings between 0.5 and 2.5.
	/// While hidden, it eases toward 0.
	/// </summary>
	void ShowUILamp(bool show) {
		if (show) {
			uiLamp.intensity = Mathf.Lerp(uiLamp.intensity, Mathf.Sin (Time.time) + 1.5f, Time.deltaTime * 0.6f);
		} else {
			uiLamp.intensity = Mathf.Lerp(uiLamp.intensity, 0f, Time.deltaTime);
		}
	}

	/// <summary>
	/// HUD and pause step with _deltaTime and keep moving when Time.timeScale is 0. The other
	/// groups use Time.deltaTime, which is 0 then, so they freeze. A rate such as 5 × deltaTime at
	/// 60 fps covers about 8% of the remaining gap each frame.
	/// </summary>
	private void PlayHudGroup(string inOut) {
		hudGroup.transform.localPosition = Mathfx.Hermite(hudGroup.transform.localPosition, GroupPosition(inOut, UIState.UI_HUD), _deltaTime * 5.0f);
	}

	private void PlayGameOverGroup(string inOut) {
		gameOverGroup.transform.localPosition = Mathfx.Hermite(gameOverGroup.transform.localPosition, GroupPosition(inOut, UIState.UI_GAMEOVER), Time.deltaTime * 10.0f);
	}

	private void PlayPauseGroup(string inOut) {
		pauseGroup.transform.localPosition = Mathfx.Hermite(pauseGroup.transform.localPosition, GroupPosition(inOut, UIState.UI_PAUSE), _deltaTime * 10.0f);
	}

	private void PlayUpgradeGroup(string inOut) {
		upgradeGroup.transform.localPosition = Vector3.Lerp(upgradeGroup.transform.localPosition, GroupPosition(inOut, UIState.UI_UPGRADE), Time.deltaTime * 5.0f);
	}

	/// <summary>
	/// While "in", this calls ShowScoreTally on every frame, not just once.
	/// </summary>
	public void PlayEndLevelGroup(string inOut) {
		endLevelGroup.transform.localPosition = Vector3.Lerp(endLevelGroup.transform.localPosition, GroupPosition(inOut, UIState.UI_ENDLEVEL), Time.deltaTime * 5.0f);
		if (inOut == "in") {
			endLevelBackgroundPanel.GetComponent<EndLevelPanel>().ShowScoreTally();
		}
	}

	/// <summary>
	/// Like the end-level group, this calls ShowScoreTally every frame while "in".
	/// </summary>
	public void PlayFameGroup(string inOut) {
		famePanelGroup.transform.localPosition = Vector3.Lerp(famePanelGroup.transform.localPosition, GroupPosition(inOut, UIState.UI_FAME), Time.deltaTime * 5.0f);
		if (inOut == "in") {
			famePanel.GetComponent<FamePanel>().ShowScoreTally();
		}
	}

	private void PlayWinGroup(string inOut) {
		winGroup.transform.localPosition = Mathfx.Hermite(winGroup.transform.localPosition, GroupPosition(inOut, UIState.UI_WIN), Time.deltaTime * 5.0f);
	}

	/// <summary>
	/// "in" always returns the origin. Any other string counts as out and returns the group's
	/// offset; for example, the HUD moves to (-500, 0, 0). A state with no case here returns the
	/// origin.
	/// </summary>
	private Vector3 GroupPosition(string inOut, UIState group) {
		if (inOut == "in") {
			return Vector3.zero;
		} else {
			Vector3 dir = Vector3.zero;
			switch (group) {
				case UIState.UI_HUD:
					dir = new Vector3(-500f, 0f, 0f);
					break;

				case UIState.UI_WIN:
					dir = new Vector3(0, -500f, 0f);
					break;

				case UIState.UI_ENDLEVEL:
				case UIState.UI_FAME:
					dir = new Vector3(-500f, 0f, 15f);
					break;
				
				case UIState.UI_UPGRADE:
					dir = new Vector3(500f, 0f, 0f);
					break;

				case UIState.UI_GAMEOVER:
					dir = new Vector3(0f, 500f, 0f);
					break;
				
				case UIState.UI_PAUSE:
					dir = new Vector3(0f, 0, 50f);
					break;
			}
			return dir;
		}
		
	}

	/// <summary>
	/// Finds the nearest object tagged "Enemy", by GameController.Distance, and links it to the
	/// player with a line in overlay space. Only objects closer than 25000 can win.
	/// </summary>
	private void UpdateNearestIndicator() {
		var lr = nearestIndicator.GetComponent<LineRenderer>();
		var playerPos = GameController.Instance.playerReference.transform.position;
		// Maps the player's world position to a screen point and then into overlay space, the same
		// way GeneratePodDot does.
		var playerScreenPos = parametricsCamera.ScreenToWorldPoint(Camera.mainCamera.WorldToScreenPoint(playerPos));
		playerScreenPos.z = (nearestIndicator.transform.localPosition.z - 5f);

		var nearestDistance = 25000f;
		var nearestGameObject = default(GameObject);
		// This tag search runs on every HUD frame.
		var objectsToCheck = GameObject.FindGameObjectsWithTag("Enemy");

		foreach (var item in objectsToCheck) { 
					var distance = GameController.Instance.Distance(item.transform.position);
					if (distance < nearestDistance) {
						nearestGameObject = item;
						nearestDistance = GameController.Instance.Distance(item.transform.position);
					}
		}

		// When debugging is off or no enemy qualifies, the line is hidden by setting zero vertices
		// and the text is cleared.
		if ((nearestGameObject != null) && (isDebugging)) {
			lr.SetVertexCount(2);
			lr.SetPosition(0, playerScreenPos);
			proximityText.text = string.Format ("{0:0.00}", nearestDistance);
			var nearestScreenPos = parametricsCamera.ScreenToWorldPoint(Camera.mainCamera.WorldToScreenPoint(nearestGameObject.transform.position));
			nearestScreenPos.z = (nearestIndicator.transform.localPosition.z - 5f);
			lr.SetPosition(1, nearestScreenPos);
			// The distance label drifts toward the midpoint of the line instead of jumping there.
			proximityText.transform.localPosition = Vector3.Lerp (proximityText.transform.localPosition, (playerScreenPos + nearestScreenPos) * 0.5f, Time.deltaTime * 2f);
			lr.material.mainTextureOffset = new Vector2(Time.deltaTime, 0f);
		} else {
			proximityText.text = string.Empty;
			lr.SetVertexCount(0);
		}
	}

	/// <summary>
	/// Eases the main camera's Vignetting back toward its resting values, intensity 6.25 and
	/// aberration 0.5. It then shakes when health or shields have changed without either one
	/// rising.
	/// </summary>
	void UpdateUIEffects() {
		if (Camera.mainCamera.gameObject.GetComponent<Vignetting>() != null) {
			var genericFilter = Camera.mainCamera.gameObject.GetComponent<Vignetting>();
			genericFilter.intensity = Mathf.Lerp(genericFilter.intensity, 6.25f, Time.deltaTime);
			// The rate is random in [0, 2·deltaTime], so the aberration settles unevenly.
			genericFilter.chromaticAberration = Mathf.Lerp (genericFilter.chromaticAberration, 0.5f, UnityEngine.Random.Range (-Time.deltaTime, Time.deltaTime) + Time.deltaTime);
		}

		if (previousHealth != GameController.Instance.health || previousShields != GameController.Instance.shields) {
			// If either value rose, there is no shake, even if the other fell.
			if (previousHealth < GameController.Instance.health || previousShields < GameController.Instance.shields) {
				// Implies that the player has gained a shield or-or health, no need to do UI effect
			} else {
				// The combined change is negative on damage. For example, shields 0.5→0.3 with
				// health unchanged gives -0.2.
				Shake (GameController.Instance.shields - previousShields + (GameController.Instance.health - previousHealth));
			}
			previousHealth = GameController.Instance.health;
			previousShields = GameController.Instance.shields;
		}
	}

	/// <summary>
	/// Does nothing when |factor| &gt; 1, so large losses produce no shake. It also does nothing
	/// without a Vignetting component on the main camera.
	/// </summary>
	public void Shake(float factor) {
		if (Mathf.Abs (factor) > 1f) {
			return;
		}

		if (Camera.mainCamera.gameObject.GetComponent<Vignetting>() != null) {
			var genericFilter = Camera.mainCamera.gameObject.GetComponent<Vignetting>();

			// Drops the vignette to near 0, which UpdateUIEffects then eases back up. A factor of
			// -0.2 lowers aberration by 2.
			genericFilter.intensity = UnityEngine.Random.Range(0f, 0.1f);
			genericFilter.chromaticAberration = genericFilter.chromaticAberration + 10 * factor;
			// Jostle strength is |factor × 20| truncated to int; for example, -0.2 gives 4. The
			// particle counts below use the same value.
			this.parametricsCamera.gameObject.GetComponent<Jostle>().Go((int)Mathf.Abs (factor * 20));
			var cameraPosition = Camera.mainCamera.transform.localPosition;
			var intensity = 20f;
			var nextRandom = new Vector3(
				UnityEngine.Random.Range(cameraPosition.x - intensity, cameraPosition.x + intensity),
				UnityEngine.Random.Range(cameraPosition.y - intensity, cameraPosition.y + intensity),
				UnityEngine.Random.Range(cameraPosition.z - intensity, cameraPosition.z + intensity));
			// Moves the main camera halfway toward a random point within ±20 on each axis of its
			// local position.
			Camera.mainCamera.transform.localPosition = Vector3.Lerp(Camera.mainCamera.transform.localPosition, nextRandom, 0.5f);

			// Each side emits independently, with a 50% chance each.
			if (UnityEngine.Random.Range (0f, 1f) > 0.5f) {
				uiDamageParticlesLeft.GetComponentInChildren<ParticleSystem>().Emit((int)Mathf.Abs(factor * 20));
			}
			if (UnityEngine.Random.Range (0f, 1f) > 0.5f) {
				uiDamageParticlesRight.GetComponentInChildren<ParticleSystem>().Emit((int)Mathf.Abs(factor * 20));
			}

		}
	}

	/// <summary>
	/// While the rounded number on screen differs from the real one, it eases the shown number
	/// toward it and holds the pop scale at pointScaleFactor. For example, money 100, shown 0, at
	/// 60 fps moves the shown value to about 8.3, displayed as "8".
	/// </summary>
	void UpdatePoints() {
		newCashString = string.Format("{0}", GameController.Instance.money);
		newRepString = string.Format("{0}", GameController.Instance.astronautCount);

		if (newCashString != cashString) {
			aCashSize = pointScaleFactor;
			oldCash = Mathf.Lerp(oldCash, GameController.Instance.money, Time.deltaTime * 5.0f);
			cashString = string.Format("{0}", Mathf.RoundToInt(oldCash));
		}

		if (newRepString != repString) {
			aRepSize = pointScaleFactor;
			oldRep = Mathf.Lerp(oldRep, GameController.Instance.astronautCount, Time.deltaTime * 5.0f);
			repString = string.Format("{0}", Mathf.RoundToInt(oldRep));
		}

		this.cashTextObject.GetComponent<TextMesh>().text = cashString;
		this.fameTextObject.GetComponent<TextMesh>().text = repString;

		// The scale follows the pop multiplier at 5 × deltaTime, while the multiplier itself
		// decays toward 1 at only 1 × deltaTime.
		cashScale = Vector3.Lerp(cashScale, baseCashScale * aCashSize, Time.deltaTime * 5.0f);
		cashTextObject.transform.localScale = cashScale;
		repScale = Vector3.Lerp(repScale, baseRepScale * aRepSize, Time.deltaTime * 5.0f);
		fameTextObject.transform.localScale = repScale;
		aCashSize = Mathf.Lerp(aCashSize, 1f, Time.deltaTime);
		aRepSize = Mathf.Lerp(aRepSize, 1f, Time.deltaTime);

		// Dynamic Positioning of Cash/Fame Display
		var originPoint = this.parametricsCamera.ScreenToWorldPoint(new Vector2(0.0f, 0));
		var cashPositionTemp = cashTextObject.transform.localPosition;
		var cashIconPositionTemp = cashIconObject.transform.localPosition;
		cashPositionTemp.x = originPoint.x - 8.5f;
		cashIconPositionTemp.x = originPoint.x - 5f;
		cashTextObject.transform.localPosition = cashPositionTemp;
		cashIconObject.transform.localPosition = cashIconPositionTemp;
		
		var fameTextPositionTemp = fameTextObject.transform.localPosition;
		var fameIconPositionTemp = fameIconObject.transform.localPosition;
		fameTextPositionTemp.x = originPoint.x - 8.5f;
		fameIconPositionTemp.x = originPoint.x - 5f;
		fameTextObject.transform.localPosition = fameTextPositionTemp;
		fameIconObject.transform.localPosition = fameIconPositionTemp;

	}

	/// <summary>
	/// The bar's target x-scale is the fraction of maxHealth times baseHealthWidth, eased at 5 ×
	/// deltaTime.
	/// </summary>
	void UpdateHealth() {
		var healthPercentage = (GameController.Instance.health / GameController.Instance.maxHealth) * this.baseHealthWidth;
		this.healthBarObject.transform.localScale = Vector3.Lerp(this.healthBarObject.transform.localScale,  new Vector3(healthPercentage, 1f, 1f), Time.deltaTime * 5.0f);
		var originPoint = this.parametricsCamera.ScreenToWorldPoint(new Vector2(0.0f, 0));
		var healthPositionTemp = healthBarObject.transform.localPosition;
		// Negating the left-corner x gives the left edge in hud-local x, so the bar sits 2.5 units
		// in from the left edge.
		healthPositionTemp.x = (originPoint.x - 2.5f) * -1f;
		healthBarObject.transform.localPosition = healthPositionTemp;
	}

	/// <summary>
	/// Works like UpdateHealth, using shields and maxShields and the bar 9 units lower.
	/// </summary>
	void UpdateShields() {
		var shieldPercentage = (GameController.Instance.shields / GameController.Instance.maxShields) * this.baseShieldWidth;
		this.shieldBarObject.transform.localScale = Vector3.Lerp(this.shieldBarObject.transform.localScale,  new Vector3(shieldPercentage, 1f, 1f), Time.deltaTime * 5.0f);
		var originPoint = this.parametricsCamera.ScreenToWorldPoint(new Vector2(0.0f, 0));
		var shieldPositionTemp = shieldBarObject.transform.localPosition;
		shieldPositionTemp.x = (originPoint.x - 2.5f) * -1f;
		shieldBarObject.transform.localPosition = shieldPositionTemp;
	}

	/// <summary>
	/// Draws the camera's render texture over the whole screen.
	/// </summary>
	void OnGUI() {
		GUI.depth = 2; // Garish!
		// Resets the tint to opaque white, so a colour set by other GUI code does not tint the
		// overlay.
		GUI.color = new Color(1, 1, 1, 1);

		if (parametricsTexture == null) {
			Debug.Log ("No parametrics texture is applied.");
		}

		// A render texture's size can only be changed after Release, so the texture is released
		// first and then given the new width and height.
		if (cachedRect.width != Screen.width) {
			parametricsTexture.Release();
			parametricsTexture.width = Screen.width;
			parametricsTexture.height = Screen.height;
		}

		cachedRect = new Rect( 0, 0, Screen.width, Screen.height);

		// Fill the parentRect (entire screen) with the parametricsTexture...
		GUI.DrawTexture(cachedRect, parametricsTexture, ScaleMode.ScaleToFit, true);
		
	}
}
