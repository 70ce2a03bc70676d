using UnityEngine;

public class CameraController : MonoBehaviour
{
	PlayerController player;

	// store the start FOV value
	float startFOV;
	
	// Use this for initialization
	void Start ()
	{
		this.player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
		Debug.Log(this.player);
		this.startFOV = this.camera.fieldOfView;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The height grows 20 units per pod, so a 3-pod train sits cameraTarget.y + 160 above;
		// only the first TrainBehavior child is used.
		float desiredYPosition = player.cameraTarget.y + 100 + (this.player.GetComponentsInChildren<TrainBehavior>()[0].pods.Count * 20);
		// the FOV is set rather puzzlingly by the distance between the position where the camera is on the upwards angle (y = 100) and the entire length of the train
		float desiredFOV = this.startFOV + (desiredYPosition * 0.125f);

		// incrementally change the position closer to the target, where the y just increases in case the train derails downward so that you can find it again
		this.gameObject.transform.position = new Vector3
			(
			player.cameraTarget.x, 
			Mathf.Lerp(transform.position.y, desiredYPosition, Time.deltaTime * 0.75f),
			// camera above the train's cameraTarget
			player.cameraTarget.z - 5
			);
		// incrementally change the fov
		this.camera.fieldOfView = Mathf.Lerp(this.camera.fieldOfView, desiredFOV + this.player.transform.position.y * 0.25f, Time.deltaTime * 5);
	}
}
