using UnityEngine;

public class AnimateToCameraY : MonoBehaviour {

    public float speed = 0.01f;
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        var targetPosition = transform.position;
        targetPosition.y = Camera.mainCamera.transform.position.y;
        // Moves a speed-scaled fraction of the vertical gap each frame, easing toward the camera
        // height.
        transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * speed);
	}
}
