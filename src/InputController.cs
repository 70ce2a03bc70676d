/*
 * Turns mouse, keyboard and touch input into shared per-frame state: a click phase, a fire flag,
 * an eight-way direction, drag vectors and the objects under the cursor. Each frame, Update takes
 * the touch path when any touch is present and the desktop path otherwise. Both paths write
 * through the properties, which wrap changes in KNKVOObservable will/did notifications so
 * observers can react. Other code reaches the state through Instance. GetDpadVector turns the
 * current direction into a ground-plane vector, and the click-radius hits are filled only when
 * UpdateClickRadiusHits is called.
 */
using UnityEngine;
using System.Collections;
using KNKVC;
using System.Collections.Generic;
using Velrano;

public class InputController : MonoBehaviour {

	private static GameObject container;
	private static InputController instance = null;

	public Camera parametricsCam;
	/// <summary>
	/// Radius, in world units, of the sphere cast in GetOverlapSphereData.
	/// </summary>
	public float clickRadius = 5.0f;
	/// <summary>
	/// When true, Update returns before reading any input, so every state value keeps what it last
	/// held.
	/// </summary>
	public bool blockPlayerInput = false;

	public enum ClickStates {
		REST,
		DOWN,
		UP,
		HOLD
		}
	
	public ClickStates _clickState = ClickStates.REST;
	public bool FireState = false;

	public enum DpadStates {
		REST,
		UP,
		DOWN,
		LEFT,
		RIGHT,
		UP_LEFT,
		UP_RIGHT,
		DOWN_LEFT,
		DOWN_RIGHT
		}

	public DpadStates _dpadState = DpadStates.REST;

	RaycastHit _cursorHit;

	public GameObject _cursorObject = null;

	public GameObject _parametricsCursorObject;

	/// <summary>
	/// Stays null until UpdateClickRadiusHits runs, and GetRadiusClickObject expects it filled, so
	/// that call must come first.
	/// </summary>
	public RaycastHit[] _clickRadiusHits;

	public Vector3 CursorPosition;
	public Vector3 DragVector = Vector3.zero;
	public Vector3 DragDelta = Vector3.zero;

	/// <summary>
	/// World point where the current press began; DragVector is measured from here.
	/// </summary>
	private Vector3 dragStartPos = Vector3.zero;

	/// <summary>
	/// Screen fractions. Touches left of 45% of the width drive movement, and touches right of 75%
	/// of the width and below 25% of the height act as fire.
	/// </summary>
	private float mobileDPadLimitX = 0.45f;
	private float mobileDPadLimitY = 0.75f;

	private float mobileFireLimitX = 0.75f;
	private float mobileFireLimitY = 0.25f;

	public bool _draggingPod = false;

	/// <summary>
	/// TugCooldown clears this for 0.5 s after a press lands on a pod or on a menu item.
	/// </summary>
	public bool allowFire = true;

	private Dictionary<DpadStates, Vector3> _dPadVectors;

	private void Awake()
	{
		// Diagonals are left unnormalised, so UP_RIGHT is (1,0,1) with length about 1.41. All nine
		// states get an entry, so GetDpadVector always finds its key after Awake.
		_dPadVectors = new Dictionary<DpadStates, Vector3> ();
		_dPadVectors[DpadStates.UP] = new Vector3(0.0f, 0.0f, 1.0f);
		_dPadVectors[DpadStates.DOWN] = new Vector3(0.0f, 0.0f, -1.0f);
		_dPadVectors[DpadStates.RIGHT] = new Vector3(1.0f, 0.0f, 0.0f);
		_dPadVectors[DpadStates.LEFT] = new Vector3(-1.0f, 0.0f, 0.0f);
		_dPadVectors[DpadStates.UP_RIGHT] = new Vector3(1.0f, 0.0f, 1.0f);
		_dPadVectors[DpadStates.UP_LEFT] = new Vector3(-1.0f, 0.0f, 1.0f);
		_dPadVectors[DpadStates.DOWN_RIGHT] = new Vector3(1.0f, 0.0f, -1.0f);
		_dPadVectors[DpadStates.DOWN_LEFT] = new Vector3(-1.0f, 0.0f, -1.0f);
		_dPadVectors[DpadStates.REST] = Vector3.zero;
	}

	private void Start()
	{
		// Check for missing tagging
		if (GameObject.FindWithTag("MainCamera") == null)
		{
			Debug.Log("MainCamera not found. Please tag the main camera in the scene as \"MainCamera\"");
		}
		
	}

	void Update () {
	
		if (blockPlayerInput == true){
			return;
		}

		if ( Camera.main == null ) {return;}

		// Searched for by name every frame until found. In a scene without it the value stays
		// null, which skips the parametrics raycast.
		if (parametricsCam == null) {
			GameObject parametricsCamObject = GameObject.Find("parametricsCamera");
				parametricsCam = parametricsCamObject != null ? parametricsCamObject.camera : null;
		}

		//Check if running on a mobile device
		if (Input.touchCount > 0) {
			UpdateTouchPosition();
		} else {
			UpdateDesktopPosition();
		}

	}

	void UpdateDesktopPosition(){

		bool AllowInput = false;
			AllowInput = true;

		if (!AllowInput)
			return;

		Vector3 prevCursorPosition = CursorPosition;
		CursorPosition = Helper.GetMousePositionYZero();
	
		// A press maps to DOWN, a held button to HOLD and a release to UP; anything else maps to
		// REST. Only REST zeroes the drag vectors, so on the UP frame they keep their last values.
		if (Input.GetMouseButtonDown (0)) {
			ClickState = ClickStates.DOWN;
			dragStartPos = CursorPosition;
			
		} else if (Input.GetMouseButton (0)) {
			// Example: with the start at (0,0,0), the previous position at (2,0,4) and the current
			// one at (3,0,4), DragVector is (3,0,4) and DragDelta is (1,0,0).
			DragVector = CursorPosition - dragStartPos;
			DragDelta = CursorPosition - prevCursorPosition;
			ClickState = ClickStates.HOLD;
		} else if (Input.GetMouseButtonUp(0)) {
			ClickState = ClickStates.UP;
		} else {
			ClickState = ClickStates.REST;
			DragVector = Vector3.zero;
			DragDelta = Vector3.zero;
		}
		
		if (Camera.mainCamera != null) {
			// On a miss the RaycastHit keeps its default value, whose transform is null, and that
			// clears CursorObject.
			RaycastHit cursorHit = GetCursorHitData ();
			CursorHit = cursorHit;
			if (cursorHit.transform != null)
				CursorObject = cursorHit.transform.gameObject;
			else 
				CursorObject = null;
		}

		if (parametricsCam != null) {
			// This writes CursorHit a second time, so whenever parametricsCam is set, CursorHit
			// ends the frame holding this hit rather than the main camera's.
			RaycastHit cursorHit = GetParametricsCursorHitData ();
			CursorHit = cursorHit;
			if (cursorHit.transform != null)
				ParametricsCursorObject = cursorHit.transform.gameObject;
			else 
				ParametricsCursorObject = null;
		}
		
		// Firing needs the button or space held and allowFire set. A cursor over an object with
		// PodBehavior, or a parametrics cursor over an object tagged Menu, blocks it.
		if ((Input.GetMouseButton(0) || Input.GetKey("space")) && allowFire) {
			//not target terrain not pod
			//NULL
			//target pod
			//NULL
			//target terrain
			//FIRE
			
			if ( (CursorObject == null || CursorObject.GetComponent<PodBehavior>() == null)
			    && (ParametricsCursorObject == null || ParametricsCursorObject.tag != "Menu") ) {
					FireState = true;
			} else {
				FireState = false;
				// A blocked press starts a 0.5 s cooldown. Because allowFire is then false, the
				// following frames take the outer else branch and start no further coroutines
				// until the cooldown ends.
				StartCoroutine(TugCooldown());
			}
					
		} else {
			FireState = false;		
		}

		//Dpad input should really come from another controller!
		float v = Input.GetAxis("Vertical");
		float h = Input.GetAxis("Horizontal");

		// Any non-zero axis value counts. Example: v=0.3 and h=-0.2 give UP_LEFT, and v=0 with
		// h=0.5 gives RIGHT.
		if ( v > 0.0f ) {
			//UP, Up/Right, Up/Left
			if ( h != 0.0f )
				DpadState = h > 0 ? DpadStates.UP_RIGHT : DpadStates.UP_LEFT;
			else 
				DpadState = DpadStates.UP;
		} else if ( v < 0.0f ) {
			//Down, Down/Right, Down/Left
			if ( h != 0.0f )
				DpadState = h > 0 ? DpadStates.DOWN_RIGHT : DpadStates.DOWN_LEFT;
			else 
				DpadState = DpadStates.DOWN;
		} else {
			//Left Right
			if ( h > 0.0f ) {
				DpadState = DpadStates.RIGHT;
			} else if ( h < 0.0f ) {
				DpadState = DpadStates.LEFT;
			} else {
				DpadState = DpadStates.REST;	
			}
		}		

		
		// Escape flips the pause state of GameController.
		if(Input.GetKeyDown("escape")) {
			if (GameController.Instance.IsPaused) {
				GameController.Instance.Unpause();
			} else {
				GameController.Instance.Pause();
			}
		}
		
	}

	void UpdateTouchPosition(){

		Vector3 prevCursorPosition = CursorPosition;
		// Read once before the loop, so every touch in this frame shares the same CursorPosition,
		// DragVector and DragDelta.
		CursorPosition = Helper.GetMousePositionYZero();


		foreach(Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				ClickState = ClickStates.DOWN;
				dragStartPos = CursorPosition;
				Debug.Log("Began "+DragDelta);
			}
			else if (touch.phase == TouchPhase.Moved){
				DragVector = CursorPosition - dragStartPos;
				DragDelta = CursorPosition - prevCursorPosition;
				// A move in the left zone steers the direction from the drag step; a move anywhere
				// else counts as a held click.
				if(touch.position.x < Screen.width * mobileDPadLimitX) {
					Translate(DragDelta);
				} else {
					ClickState = ClickStates.HOLD;
				}
				Debug.Log("Moved "+DragDelta);
			}
			else if (touch.phase == TouchPhase.Stationary
			         && touch.position.x > Screen.width * mobileFireLimitX
			         && touch.position.y < Screen.height * mobileFireLimitY){
				Debug.Log("Stationary Fire "+DragDelta);
				FireState = true;
				// Skips the raycast below, so a stationary fire touch never updates CursorHit or
				// CursorObject.
				continue;
			}
			else if (touch.phase == TouchPhase.Stationary
			         && touch.position.x < Screen.width * mobileDPadLimitX){
				Debug.Log("Stationary Move "+DragDelta);
			}
			else if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled))
			{
				// Lifting a touch in the fire zone clears FireState. Lifting any other touch
				// zeroes the drags and resets the direction to REST through Translate.
				if(touch.position.x > Screen.width * mobileFireLimitX
				   && touch.position.y < Screen.height * mobileFireLimitY) {
					FireState = false;
				} else {
					DragDelta = Vector3.zero;
					DragVector = Vector3.zero;
					Translate(Vector3.zero);
				}
				ClickState = ClickStates.UP;
			} else {
				// Covers the remaining cases, such as a stationary touch between the two zones, by
				// clearing the fire flag and the click phase.
				FireState = false;	
				ClickState = ClickStates.REST;
			}
			
			if (Camera.mainCamera != null) {
				// Each touch is raycast from its own screen point, so when several touches are
				// active, the last one in the array decides CursorObject.
				RaycastHit cursorHit = GetTouchHitData ((Vector3)touch.position);
				CursorHit = cursorHit;
				if(cursorHit.transform != null) {
					CursorObject = cursorHit.transform.gameObject;
				}
				else {
					CursorObject = null;
				}
			}
		}

	}

	/// <summary>
	/// Uses the same mapping as the keyboard axes, with z as vertical and x as horizontal and no
	/// dead zone. Example: (0.5,0,-0.1) gives DOWN_RIGHT, and a zero vector returns REST early.
	/// </summary>
	public void Translate(Vector3 d) {
		
		if ( d == Vector3.zero ) {
			DpadState = DpadStates.REST;
			return;
		}
		
		if ( d.z > 0.0f ) {
			//UP, Up/Right, Up/Left
			if ( d.x != 0.0f )
				DpadState = d.x > 0 ? DpadStates.UP_RIGHT : DpadStates.UP_LEFT;
			else 
				DpadState = DpadStates.UP;
		} else if ( d.z < 0.0f ) {
			//Down, Down/Right, Down/Left
			if ( d.x != 0.0f )
				DpadState = d.x > 0 ? DpadStates.DOWN_RIGHT : DpadStates.DOWN_LEFT;
			else 
				DpadState = DpadStates.DOWN;
		} else {
			//Left Right
			if ( d.x > 0.0f ) {
				DpadState = DpadStates.RIGHT;
			} else if ( d.x < 0.0f ) {
				DpadState = DpadStates.LEFT;
			} else {
				DpadState = DpadStates.REST;	
			}
		}
		
	}

	public static InputController Instance {
		get {	
			if ( instance == null ) {
				
				// The first access with no instance builds a new GameObject and adds this
				// component to it; later accesses return that same component.
				container = new GameObject ();
				container.name = "InputController";
				instance = container.AddComponent<InputController>();
				
			}
			return instance;
		}
	}

	RaycastHit GetCursorHitData(){
		Ray r = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hitInfo;
		Physics.Raycast(r, out hitInfo);
		return hitInfo;
	}

	RaycastHit GetTouchHitData(Vector3 pos){
		Ray r = Camera.mainCamera.ScreenPointToRay(pos);
		RaycastHit hitInfo;
		Physics.Raycast(r, out hitInfo);
		return hitInfo;
	}

	RaycastHit GetParametricsCursorHitData(){
		Ray r = parametricsCam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hitInfo;
		Physics.Raycast(r, out hitInfo);
		return hitInfo;
	}

	RaycastHit[] GetOverlapSphereData(){
		Ray r = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
		// Sweeps a sphere of radius clickRadius along the cursor ray for up to 1000 units and
		// returns every collider it touches.
		return Physics.SphereCastAll (r, clickRadius, 1000);
	}

	public void UpdateClickRadiusHits(){
		ClickRadiusHits = GetOverlapSphereData ();
	}

	/// <summary>
	/// Keeps the last hit that is not tagged Enemy, falls back to the first hit when every hit is
	/// an Enemy, and returns null for an empty array. Example: tags [Enemy, Rock, Tree] give Tree.
	/// </summary>
	public GameObject GetRadiusClickObject(){
		GameObject hitObj = null;
		if (ClickRadiusHits.Length > 0) {
			for (int i = 0 ; i < ClickRadiusHits.Length; i++){
				if(ClickRadiusHits[i].collider.gameObject.tag != "Enemy"){
					hitObj = ClickRadiusHits[i].collider.gameObject;
				}
			}
			if(hitObj == null){
				hitObj = ClickRadiusHits[0].collider.gameObject;
			}
		}
		return hitObj;
	}

	public ClickStates ClickState
	{
		get	{ return _clickState;}
		set {
			// Notifies only on a real change. DpadState, CursorHit, CursorObject and
			// ParametricsCursorObject follow the same pattern.
			if (_clickState != value) {
				KNKVOObservable.willChangeValueForKey(this, "ClickState");
				_clickState = value;
				KNKVOObservable.didChangeValueForKey(this, "ClickState");
			}
		}
	}

	public DpadStates DpadState
	{
		get	{ return _dpadState;}
		set {
			if (_dpadState != value) {
				KNKVOObservable.willChangeValueForKey(this, "DpadState");
				_dpadState = value;
				KNKVOObservable.didChangeValueForKey(this, "DpadState");
			}
		}
	}

	public RaycastHit CursorHit
	{
		get	{ return _cursorHit;}
		set {
			if (_cursorHit.Equals(value) == false) {
				KNKVOObservable.willChangeValueForKey(this, "CursorHit");
				_cursorHit = value;
				KNKVOObservable.didChangeValueForKey(this, "CursorHit");
			}
		}
	}

	public GameObject CursorObject
	{
		get	{ return _cursorObject;}
		set {
			if (_cursorObject != value) {
				KNKVOObservable.willChangeValueForKey(this, "CursorObject");
				_cursorObject = value;
				KNKVOObservable.didChangeValueForKey(this, "CursorObject");
			}
		}
	}

	public GameObject ParametricsCursorObject
	{
		get	{ return _parametricsCursorObject;}
		set {
			if (_parametricsCursorObject != value) {
				KNKVOObservable.willChangeValueForKey(this, "ParametricsCursorObject");
				_parametricsCursorObject = value;
				KNKVOObservable.didChangeValueForKey(this, "ParametricsCursorObject");
			}
		}
	}

	public RaycastHit[] ClickRadiusHits
	{
		get	{ return _clickRadiusHits;}
		// Unlike most of the other properties, this setter and IsDraggingPod's notify on every
		// assignment, even when the value does not change.
		set {
			KNKVOObservable.willChangeValueForKey(this, "ClickRadiusHits");
			_clickRadiusHits = value;
			KNKVOObservable.didChangeValueForKey(this, "ClickRadiusHits");
		}
	}

	public bool IsDraggingPod
	{
		get	{ return _draggingPod;}
		set {
			KNKVOObservable.willChangeValueForKey(this, "IsDraggingPod");
			_draggingPod = value;
			KNKVOObservable.didChangeValueForKey(this, "IsDraggingPod");
		}
	}

	private IEnumerator TugCooldown() {
		allowFire = false;
		yield return new WaitForSeconds(0.5F);
		allowFire = true;
	}

	public Dictionary<DpadStates, Vector3> DpadVectors{

		get{return _dPadVectors;}
	}

	/// <summary>
	/// Returns the ground-plane vector for the current direction, for example (0,0,-1) for DOWN.
	/// </summary>
	public Vector3 GetDpadVector(){
		return _dPadVectors[DpadState];
	}

}
