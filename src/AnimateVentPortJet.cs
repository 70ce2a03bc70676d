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
    private Vector3 upperDoorK;
    private Vector3 lowerDoorK;
    private Vector3 ventK;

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

        // The start pose is both the closed target and the initial goal, so nothing moves until
        // the opening target is picked.
        upperDoorClosedTarget = upperDoorK = upperDoor.transform.localRotation.eulerAngles;
        lowerDoorClosedTarget = lowerDoorK = lowerDoor.transform.localRotation.eulerAngles;
        ventClosedTarget = ventK = vent.transform.localPosition;
	}
	
	// Update is called once per frame
	private void Update () {
        // Each frame covers roughly deltaTime of the remaining gap, so motion slows as parts near
        // their goal.
        upperDoor.localRotation = Quaternion.Slerp(upperDoor.localRotation, Quaternion.Euler(upperDoorK), Time.deltaTime);
        lowerDoor.localRotation = Quaternion.Slerp(lowerDoor.localRotation, Quaternion.Euler(lowerDoorK), Time.deltaTime);
        vent.localPosition = Vector3.Lerp(vent.localPosition, ventK, Time.deltaTime);

        // Reaching the open pose swaps the goal to closed.
        if (Vector3.Distance(upperDoor.localRotation.eulerAngles, upperDoorOpenTarget) < 0.1f) { upperDoorK = upperDoorClosedTarget; }
        if (Vector3.Distance(lowerDoor.localRotation.eulerAngles, lowerDoorOpenTarget) < 0.1f) { lowerDoorK = lowerDoorClosedTarget; }
        if (Vector3.Distance(vent.localPosition, ventOpenTarget) < 0.01f) { ventK = ventClosedTarget; }

        // Reaching the closed pose swaps back to open, so the vent cycles on its own; these checks
        // run after the open checks.
        if (Vector3.Distance(upperDoor.localRotation.eulerAngles, upperDoorClosedTarget) < 0.1f) { upperDoorK = upperDoorOpenTarget; }
        if (Vector3.Distance(lowerDoor.localRotation.eulerAngles, lowerDoorClosedTarget) < 0.1f) { lowerDoorK = lowerDoorOpenTarget; }
        if (Vector3.Distance(vent.localPosition, ventClosedTarget) < 0.01f) { ventK = ventOpenTarget; }
	}

    /// <summary>
    /// Sets the goal to open; the cycling in Update continues afterward.
    /// </summary>
    public void OpenVent() {
        upperDoorK = upperDoorOpenTarget; 
        lowerDoorK = lowerDoorOpenTarget; 
        ventK = ventOpenTarget;
    }

    public void CloseVent() {
        upperDoorK = upperDoorClosedTarget;
        lowerDoorK = lowerDoorClosedTarget;
        ventK = ventClosedTarget;
    }
}
