/*
 * Animates a turret's three panels. Start finds LeftPanel, RightPanel and CenterPanel and records
 * their local Euler angles as the closed pose. Open and Close only set a flag. Each frame, Update
 * eases stored angles toward the open or closed pose and writes them to the panels. The side
 * panels move twice as fast as the center. isOpen reports a state judged from the center panel.
 */
using UnityEngine;

public class TurretCAnimation : MonoBehaviour {
	
	private Transform leftPanel;
	private Transform rightPanel;
	private Transform centerPanel;
	/// <summary>
	/// These hold the eased angles across frames, so interpolation runs in Euler space and never
	/// reads rotations back from the transforms.
	/// </summary>
	private Vector3 lpRot;
	private Vector3 rpRot;
	private Vector3 cpRot;
	
	/// <summary>
	/// The open poses are absolute local angles, not offsets from the closed pose.
	/// </summary>
	private Vector3 lpOpenRot = new Vector3(0f,0f,45f);
	private Vector3 rpOpenRot = new Vector3(0f,0f,-45f);
	private Vector3 cpOpenRot = new Vector3(-30f,0f,0f);
	
	private Vector3 lpClosedRot;
	private Vector3 rpClosedRot;
	private Vector3 cpClosedRot;
	
	private float speed = 1f;
	private bool isOpening;
	private bool _isOpen = false;
	
	// Use this for initialization
	void Start () {
		Transform[] children = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform child in children) {
			if(child.name == "LeftPanel") {
				leftPanel = child;
			}
			if(child.name == "RightPanel") {
				rightPanel = child;
			}
			if(child.name == "CenterPanel") {
				centerPanel = child;
			}
		}
		// All three panels must exist, or this throws.
		lpRot = leftPanel.localRotation.eulerAngles;
		rpRot = rightPanel.localRotation.eulerAngles;
		cpRot = centerPanel.localRotation.eulerAngles;
		//Assume we start closed
		lpClosedRot = lpRot;
		rpClosedRot = rpRot;
		cpClosedRot = cpRot;
	}
	
	// Update is called once per frame
	void Update () {
		if (isOpening) {
			// Each frame covers deltaTime times 2 of the remaining gap. At 60 fps, a side panel
			// starting 45 degrees away moves about 1.5 degrees on the first frame.
			lpRot = Vector3.Lerp(lpRot,lpOpenRot,Time.deltaTime * speed * 2f);
			rpRot = Vector3.Lerp(rpRot,rpOpenRot,Time.deltaTime * speed * 2f);
			// The center closes the gap at about e to the minus t. Going from 30 degrees down to
			// the 0.1 degree threshold takes about 5.7 seconds.
			cpRot = Vector3.Lerp(cpRot,cpOpenRot,Time.deltaTime * speed);
		} else {
			lpRot = Vector3.Lerp(lpRot,lpClosedRot,Time.deltaTime * speed * 2f);
			rpRot = Vector3.Lerp(rpRot,rpClosedRot,Time.deltaTime * speed * 2f);
			cpRot = Vector3.Lerp(cpRot,cpClosedRot,Time.deltaTime * speed);
		}
		leftPanel.transform.localRotation = Quaternion.Euler(lpRot);
		rightPanel.transform.localRotation = Quaternion.Euler(rpRot);
		centerPanel.transform.localRotation = Quaternion.Euler(cpRot);
		
		// The state is judged on the center panel alone. Reading eulerAngles back gives 0..360
		// values (-30 reads as 330), so the tests compare rotations; the flag keeps its last value
		// between the thresholds.
		if ( Quaternion.Angle(centerPanel.transform.localRotation,Quaternion.Euler(cpOpenRot)) < 0.1f ) {
			_isOpen = true;
		} 
		if ( Quaternion.Angle(centerPanel.transform.localRotation,Quaternion.Euler(cpClosedRot)) < 0.1f ) {
			_isOpen = false;
		}
	}
	
	/// <summary>
	/// Calling Open or Close mid-motion reverses from the current angles; there is no reset.
	/// </summary>
	public void Open() {
		isOpening = true;
	}
	public void Close() {
		isOpening = false;
	}
	
	/// <summary>
	/// This is false from the start until the center first settles open, and it keeps its old value
	/// while the center is moving.
	/// </summary>
	public bool isOpen() {
		return _isOpen;
	}
}
