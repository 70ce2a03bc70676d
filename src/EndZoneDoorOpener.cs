/*
 * Slides a pair of bay doors open while the player is within range and back shut otherwise, and
 * plays an endzone sound as they open. Start finds the doors by name and keeps their starting
 * local positions as the closed targets. It also picks an audio source whose clip name contains
 * endzone and scales its volume by the environment volume. Update waits out a timer, then eases
 * both doors toward open or closed. The wait restarts whenever a door reaches its open target.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class EndZoneDoorOpener : MonoBehaviour {

    public Vector3 lEndTarget;
    public Vector3 rEndTarget;
    private Transform lDoor;
    private Transform rDoor;
    private Vector3 l_target;
    private Vector3 r_target;
    private Vector3 lRefTarget;
    private Vector3 rRefTarget;
    public float range = 50f;
    public float delay = 5000f;
    /// <summary>
    /// Counts down in seconds from delay. While it is above zero, Update only decrements it and the
    /// doors stay where they are.
    /// </summary>
    private float timer = 5000f;
    public float speed = 1f;
    private AudioUtilities au;
    private AudioSource endzoneSound;
    private bool audioHasPlayed = false;

	// Use this for initialization
	private void Start () {
        timer = delay;
        foreach (Transform child in gameObject.GetComponentsInChildren<Transform>()) {
            if (child.name == "BayDoor_L") {
                lDoor = child;
                lRefTarget = lDoor.localPosition;
            }
            if (child.name == "BayDoor_R") {
                rDoor = child;
                rRefTarget = rDoor.localPosition;
            }
        }
        au = AudioUtilities.Instance;
        foreach (AudioSource a in gameObject.GetComponentsInChildren<AudioSource>()) {
            if (a.clip != null) {
                if (a.clip.name.IndexOf("endzone") > -1) {
                    endzoneSound = a;
                    // Clamping keeps the scaled volume in AudioSource's 0 to 1 range.
                    endzoneSound.volume = Mathf.Clamp(a.volume * au.EnvironmentGroupVolume, 0f, 1f);
                    audioHasPlayed = false;
                }
            }
        }
	}
	
	// Update is called once per frame
	private void  Update () {

        if (timer > 0f) {
            timer -= Time.deltaTime;
            return;
        }

        if (lDoor != null && rDoor != null) {
            if (Vector3.Distance(lDoor.position, GameController.Instance.playerReference.transform.position) < range) {
                l_target = lEndTarget;
                r_target = rEndTarget;
            } else {
                l_target = lRefTarget;
                r_target = rRefTarget;
            }
            lDoor.localPosition = Vector3.Lerp(lDoor.localPosition, l_target, Time.deltaTime * speed);
            rDoor.localPosition = Vector3.Lerp(rDoor.localPosition, r_target, Time.deltaTime * speed);
            // Reaching the open pose restarts the delay, so the open doors hold still until the
            // timer runs out, even if the player has left.
            if (Vector3.Distance(lDoor.localPosition, lEndTarget) < 0.1f) {
                timer = delay;
            }
            if (Vector3.Distance(rDoor.localPosition, rEndTarget) < 0.1f) {
                timer = delay;                
            }
            // Getting back to the closed pose re-arms the sound for the next opening.
            if (Vector3.Distance(lDoor.localPosition, lRefTarget) < 0.1f) {
                audioHasPlayed = false;
            }
            if (Vector3.Distance(rDoor.localPosition, rRefTarget) < 0.1f) {
                audioHasPlayed = false;
            }
            // The sound plays once when the doors start opening from the closed position.
            if (endzoneSound != null && !audioHasPlayed && l_target == lEndTarget) {
                endzoneSound.Play();
                audioHasPlayed = true;
            }
        }
	}
}
