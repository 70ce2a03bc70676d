/*
 * A radial menu tied to a world object. Generate instantiates it under the parent of the
 * "Parametrics" camera, builds its buttons on a circle and registers it with the UIOverlay. Start
 * subscribes to the InputController's ClickState, so a click on the target opens the menu and a
 * click elsewhere closes it. Each Update eases the menu's scale and keeps it over the target's
 * screen position. The overlay's menuOpen flag is shared across menus, and Open refuses while it
 * is set.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using KNKVC;

[AddComponentMenu("User Interface/Pod Menu")]
public class PodMenu : MonoBehaviour, KNKVOObserver {
	public List<GameObject> buttons;
	public GameObject target;
	public Vector3 targetScale;
	public Camera parametrics;
	public bool open;
	public float buttonDistance = 8.0f;
	private AudioUtilities au;
	public AudioSource podMenuOpen;
	public AudioSource podMenuClose;
	private InputController IC;
	private UIOverlay uiOverlayRef;
	private TugCamera cameraRef;
	
	/// <summary>
	/// Every layout asks for this many circle points whatever the button count; button i then takes
	/// point i.
	/// </summary>
	private static int maxButtonCount = 8;
	
	/// <summary>
	/// Icons load from "Images/podmenu-icon-" plus the lower-cased label. The menu starts closed,
	/// at zero scale, two units forward of its parent.
	/// </summary>
	public static GameObject Generate(GameObject target, string[] buttonLabels) {
		GameObject go = Instantiate(Resources.Load("Prefabs/PodMenu_Prefab")) as GameObject;
		PodMenu podMenu = go.GetComponent<PodMenu>();
		
		podMenu.target = target;
		// Without the Parametrics group there is no camera to project into, so null is returned
		// and the instantiated prefab is left in the scene.
		if (GameObject.Find("Parametrics") == null) {
			Debug.LogWarning("No Parametrics Group Found");
			return null;
		}
		podMenu.parametrics = GameObject.Find("Parametrics").GetComponentInChildren<Camera>();
		// The size Update grows the menu toward while it is open.
		podMenu.targetScale = Vector3.one * 5.0f;
		
		go.transform.parent = podMenu.parametrics.transform.parent;
		go.transform.localPosition = Vector3.forward * 2;
		go.transform.localScale = Vector3.zero;
		
		podMenu.cameraRef = Camera.main.GetComponent< TugCamera >();
		
		// Finishing the level closes the menu.
		GameController.Instance.OnLevelComplete += podMenu.OnLevelComplete;
		
		Vector2[] points = Velrano.Helper.GenerateCircle(podMenu.buttonDistance, 0, 360, maxButtonCount);
		
		int j = 0;
		foreach(string label in buttonLabels) {
			Debug.Log("Building " + label);
			GameObject buttonObject = Instantiate(Resources.Load("Prefabs/PodMenu-Button_Prefab")) as GameObject;
			buttonObject.transform.parent = go.transform;
			buttonObject.transform.localPosition = Vector3.zero;
			buttonObject.transform.localScale = Vector3.zero;
			
			PodMenuButton pmb = buttonObject.GetComponent<PodMenuButton>();
			string iconImagePath = "Images/podmenu-icon-" + label.ToLower();
			pmb.icon = (Texture2D)Resources.Load(iconImagePath);
			pmb.buttonLabel = label;
			pmb.menu = go;
			pmb.origin = Vector3.zero;
			pmb.destination = new Vector3(points[j].x, points[j].y, 0);
			
			j++;
			
			podMenu.buttons.Add(buttonObject);
		}
		
		podMenu.open = false;
		
		// Open and Close depend on this overlay reference and on cameraRef, both set only here.
		podMenu.uiOverlayRef = GameObject.Find("GUIText_Elements").GetComponent<UIOverlay>();
		podMenu.uiOverlayRef.RegisterMenu(go);
		
		return go;
	}
	
	public PodMenuButton GetButton(string name) {
		foreach(GameObject go in buttons) {
			PodMenuButton pmb = go.GetComponent< PodMenuButton >();
			if(pmb != null && pmb.buttonLabel == name) {
				return pmb;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Only the first button with the label is destroyed. The others keep their destinations until
	/// RedoLayout runs.
	/// </summary>
	public void RemoveButton(string name) {
		for(int i = 0; i < buttons.Count; i ++) {
			PodMenuButton pmb = buttons[i].GetComponent< PodMenuButton >();
			if(pmb != null && pmb.buttonLabel == name) {
				Destroy(buttons[i]);
				buttons.RemoveAt(i);
				return;
			}
		}		
	}
	
	/// <summary>
	/// Unlike Generate, this sets the click handler but no destination, so callers place the button
	/// with RedoLayout.
	/// </summary>
	public PodMenuButton AddButton(string label, PodMenuButton.Handler handler) {
		
		GameObject buttonObject = Instantiate(Resources.Load("Prefabs/PodMenu-Button_Prefab")) as GameObject;
		buttonObject.transform.parent = gameObject.transform;
		buttonObject.transform.localPosition = Vector3.zero;
		buttonObject.transform.localScale = Vector3.zero;
		
		PodMenuButton pmb = buttonObject.GetComponent<PodMenuButton>();
		pmb.buttonLabel = label;
		string iconImagePath = "Images/podmenu-icon-" + label.ToLower();
		pmb.icon = (Texture2D)Resources.Load(iconImagePath);
		pmb.menu = gameObject;
		pmb.origin = Vector3.zero;
		
		pmb.Verb = handler;
		
		buttons.Add(buttonObject);
		return pmb;
	}
	
	public void RedoLayout() {
		Vector2[] points = Velrano.Helper.GenerateCircle(buttonDistance, 0, 360, maxButtonCount);
		// Because slots follow list order, removing a button shifts every later button into the
		// slot before it.
		for (int i = 0; i < buttons.Count; i++ ) {
			GameObject go = buttons[i];
			PodMenuButton pmb = go.GetComponent<PodMenuButton>();
			pmb.destination = new Vector3(points[i].x, points[i].y, 0);
		}
	}
	
	void Start() {
		IC = InputController.Instance;
		IC.addObserverToKeyPathWithOptions( this, "ClickState", KNKeyValueObservingOptions.KNKeyValueObservingOptionNew, null );
		
		au = AudioUtilities.Instance;
		
		// Sounds are matched by a substring of the clip name. Volume is scaled by the UI group
		// volume and clamped, so 0.8 at a group volume of 1.5 gives 1.0.
		foreach (AudioSource src in gameObject.GetComponentsInChildren< AudioSource >()) {
			if (src.clip != null) {
                if (src.clip.name.IndexOf("podMenuOpen") > -1) {
                    podMenuOpen = src;
                    podMenuOpen.volume = Mathf.Clamp(src.volume * au.UIGroupVolume, 0.0f, 1.0f);
                }
                if (src.clip.name.IndexOf("podMenuClose") > -1) {
                    podMenuClose = src;
                    podMenuClose.volume = Mathf.Clamp(src.volume * au.UIGroupVolume, 0.0f, 1.0f);
                }
            }
		}
		
	}
	
	void Update() {
		// Once the target is gone, the menu closes if it was open and keeps shrinking every frame
		// instead of following it.
		if (target == null) {
			if (open) Close ();
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * 6);
			return;
		}
		
		if (open) {
			// While open, the shared flag is set again every frame.
			uiOverlayRef.menuOpen = true;
			
			transform.localScale = Vector3.Lerp(transform.localScale, targetScale, Time.deltaTime * 3);
			// The target's world position is projected to the screen by the main camera, then back
			// into the parametrics camera's space. z is pinned 5 units below that camera's z.
			Vector3 worldPos = Camera.mainCamera.WorldToScreenPoint(target.transform.position);
			worldPos = parametrics.ScreenToWorldPoint(worldPos);
			worldPos.z = parametrics.transform.position.z - 5;
			
			transform.position = Vector3.Lerp(transform.position, worldPos, Time.deltaTime * 5);
		}
		else {
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * 6);
		}
		
	}
	
	public void observeValueForKeyPathOfObject(
		string keyPath,
		object obj,
		Dictionary<string, object> change,
		object context
	) {
		// Unity's overloaded == treats a destroyed component as null. The observer then
		// unregisters itself, because the InputController still holds it.
		if (this == null) {
			IC.removeObserverFromKeyPath( this, "ClickState" );
			return;
		}
		
		switch( keyPath ) {
			case "ClickState":
				// Only DOWN clicks act. Clicking the target opens the menu. Clicking elsewhere
				// closes it unless the parametrics object under the cursor is tagged "Menu", so
				// clicks on buttons keep it open.
				if (InputController.Instance.ClickState == InputController.ClickStates.DOWN) {
					if (InputController.Instance.CursorObject == target) {
						Open();
					}
					else if (open) {
						if (InputController.Instance.ClickState != InputController.ClickStates.HOLD) {
							Debug.Log(InputController.Instance.ClickState);
							if (InputController.Instance.ParametricsCursorObject == null || (InputController.Instance.ParametricsCursorObject != null && InputController.Instance.ParametricsCursorObject.tag != "Menu")) {						
								Close ();
							}
						}
					}
				}
				break;
		}
	}
	
	public bool Open () {
		// Refusing while the shared flag is set keeps other menus from opening over this one.
		// Opening also stops camera decay and centres the camera on the target.
		if (!uiOverlayRef.menuOpen && target != null) {
			open = true;
			uiOverlayRef.menuOpen = true;
			cameraRef.decayAdjust = false;
			cameraRef.CenterOn( target.transform.position );
			podMenuOpen.Play();
			return true;
		}
		return false;
	}
	
	public bool Close () {
		// Returns false when Generate never assigned the overlay.
		if (uiOverlayRef == null) {
			return false;	
		}
		open = false;
		uiOverlayRef.menuOpen = false;
		cameraRef.decayAdjust = true;
		
		if (podMenuClose != null) {
			podMenuClose.Play();
		}
		return true;
	}
	
	/// <summary>
	/// Destroying the menu clears the shared open flag and restores camera decay.
	/// </summary>
	public void OnDestroy() {
		Close ();
	}
	
	public void OnLevelComplete () {
		Close();
	}
	
}
