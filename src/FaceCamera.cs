/*
 * Keeps a transform turned toward the main camera. Start uses the child named transformName, or
 * this object when the name is empty, and faces the camera at once. Update re-aims every frame and
 * skips frames with no camera.
 */
using UnityEngine;

[AddComponentMenu("Animation/Force a Named Transform to Face the Camera")]
public class FaceCamera : MonoBehaviour {

    public string transformName = string.Empty;
    public bool smooth = true;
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
        if (t != null && Camera.mainCamera != null) {
            t.LookAt(Camera.mainCamera.transform.position);
        }
	}
	
	// Update is called once per frame
	private void  Update () {
        if (t == null) {
            return;
        }
        if (Camera.mainCamera == null) {
            return;
        }
        targetPosition = Camera.mainCamera.transform.position;
        if (smooth) {
            // Smoothing eases at half of Time.deltaTime from the last aimed point, which starts at
            // the zero vector, so the aim trails a moving camera.
            targetPosition = Vector3.Lerp(lastTargetPosition, targetPosition, Time.deltaTime  * 0.5f);
            lastTargetPosition = targetPosition;
        }
	    t.LookAt(targetPosition);
	}
}
