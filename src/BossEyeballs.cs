/*
 * Turns an eye transform to look at the point midway between the main camera and the object tagged
 * Player. Start uses the child named transformName, or this object when the name is empty. It
 * picks a random easing speed from 0.1 to 5 and faces the camera. Update skips any frame where the
 * eye, the camera or the player is missing.
 */
using UnityEngine;

[AddComponentMenu("Animation/Boss Eyeballs")]
public class BossEyeballs : MonoBehaviour {

    public string transformName = string.Empty;
    public bool smooth = true;
    private float lSpeed;
    private Transform t;
    private Vector3 targetPosition;
    private Vector3 lastTargetPosition;

	// Use this for initialization
	private void  Start () {
        if (transformName == string.Empty) {
            t = gameObject.transform;
        }
        Transform[] targets = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform x in targets) {
            if (x.name == transformName) {
                t = x;
            }
        }
        lSpeed = Random.Range(0.1f, 5f);
        if (t == null) {
            return;
        }
        t.LookAt(Camera.mainCamera.transform.position);
	}
	
	// Update is called once per frame
	private void  Update () {
        if (t == null) {
            return;
        }
        if (Camera.mainCamera == null) {
            return;
        }
        if (GameObject.FindWithTag("Player") == null) {
            return;
        }
        targetPosition = Camera.mainCamera.transform.position;
        targetPosition += GameObject.FindWithTag("Player").transform.position;
        targetPosition *= 0.5f;
        if (smooth) {
            // Smoothing eases from the last aimed point, which starts at the zero vector, so the
            // eye first sweeps in from the origin.
            targetPosition = Vector3.Lerp(lastTargetPosition, targetPosition, Time.deltaTime  * lSpeed);
            lastTargetPosition = targetPosition;
        }
        t.LookAt(targetPosition);
	}
}
