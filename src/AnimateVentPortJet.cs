/*
 * Swings a vent assembly open and shut. Two door children rotate and a vent child slides between
 * closed poses, read at Start, and open poses, set in the inspector. Update eases each part toward
 * its goal and flips the goal when the part nears either end, so the parts keep cycling on their
 * own. OpenVent and CloseVent only set the goals.
 */
using UnityEngine;

[AddComponentMenu("Animation/Jet Port Vent")]
public class AnimateVentPortJet : MonoBehaviour {
    // Create tunable transforms
    public Vector3 upperDoorOpenTarget = Vector3.zero;
    public Vector3 lowerDoorOpenTarget = Vector3.zero;
    public Vector3 ventOpenTarget = Vector3.zero;
    private Vector3 upperDoorClosedTarget = Vector3.zero;
    private Vector3 lowerDoorClosedTarget = Vector3.zero;
    private Vector3 ventClosedTarget = Vector3.zero;

    // Tunables
    private Transform upperDoor;
    private Transform lowerDoor;
    private Transform vent;
    private Vector3 upperDoorGoal;
    private Vector3 lowerDoorGoal;
    private Vector3 ventGoal;

	// Use this for initialization
	private void Start () {
        Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform t in transforms) {
            if (t.name.IndexOf("Door_1") > -1) {
                upperDoor = t;
            }
            if (t.name.IndexOf("Door_2") > -1) {
                lowerDoor = t;
            }
            if (t.name == "Vent") {
                vent = t;
            }
        }

        // The first goal equals the current pose, so on the first frame the closed-pose checks
        // match and send each part toward its open target.
        upperDoorClosedTarget = upperDoorGoal = upperDoor.transform.localRotation.eulerAngles;
        lowerDoorClosedTarget = lowerDoorGoal = lowerDoor.transform.localRotation.eulerAngles;
        ventClosedTarget = ventGoal = vent.transform.localPosition;
	}
	
	// Update is called once per frame
	private void Update () {
        upperDoor.localRotation = Quaternion.Slerp(upperDoor.localRotation, Quaternion.Euler(upperDoorGoal), Time.deltaTime);
        lowerDoor.localRotation = Quaternion.Slerp(lowerDoor.localRotation, Quaternion.Euler(lowerDoorGoal), Time.deltaTime);
        vent.localPosition = Vector3.Lerp(vent.localPosition, ventGoal, Time.deltaTime);

        // Easing by Time.deltaTime only approaches a goal, so reaching it means coming within 0.1
        // of the Euler angles or 0.01 units of position. Euler angles read back in the 0 to 360
        // range, so open targets must lie in that range to match.
        if (Vector3.Distance(upperDoor.localRotation.eulerAngles, upperDoorOpenTarget) < 0.1f) { upperDoorGoal = upperDoorClosedTarget; }
        if (Vector3.Distance(lowerDoor.localRotation.eulerAngles, lowerDoorOpenTarget) < 0.1f) { lowerDoorGoal = lowerDoorClosedTarget; }
        if (Vector3.Distance(vent.localPosition, ventOpenTarget) < 0.01f) { ventGoal = ventClosedTarget; }

        if (Vector3.Distance(upperDoor.localRotation.eulerAngles, upperDoorClosedTarget) < 0.1f) { upperDoorGoal = upperDoorOpenTarget; }
        if (Vector3.Distance(lowerDoor.localRotation.eulerAngles, lowerDoorClosedTarget) < 0.1f) { lowerDoorGoal = lowerDoorOpenTarget; }
        if (Vector3.Distance(vent.localPosition, ventClosedTarget) < 0.01f) { ventGoal = ventOpenTarget; }
	}

    public void OpenVent() {
        upperDoorGoal = upperDoorOpenTarget; 
        lowerDoorGoal = lowerDoorOpenTarget; 
        ventGoal = ventOpenTarget;
    }

    public void CloseVent() {
        upperDoorGoal = upperDoorClosedTarget;
        lowerDoorGoal = lowerDoorClosedTarget;
        ventGoal = ventClosedTarget;
    }
}
