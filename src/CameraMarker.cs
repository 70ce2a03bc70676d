using UnityEngine;
using System.Collections.Generic;

public class CameraMarker : MonoBehaviour, IActivatable
{
	public float zOffset;
	public float xOffset;

	public float screenWidth = 350;

	public bool recenter;
	
	public Dictionary<string, float> originalValues = new Dictionary<string, float>();
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void Activate()
	{
		TugCamera tc = (TugCamera)Camera.main.GetComponent(typeof(TugCamera));
		
		if (tc != null)
		{
			//store values from the tug camera
			originalValues["screenWidth"] = tc.screenWidth;
			// Deactivate reads these keys without checking for them, so it must only run after
			// Activate has stored them.
			originalValues["zOffset"] = tc.zOffset;
			originalValues["xOffset"] = tc.xOffset;
			
			// update the tugcamera with the new values
			tc.screenWidth = screenWidth;
			
			tc.zOffset = zOffset;
			tc.xOffset = xOffset;
			if (recenter)
			{
				// With recenter set, the camera's x offset becomes this marker's world x,
				// overriding xOffset.
				tc.xOffset = this.transform.position.x;
			}

			// Height is set before x position, after all the offsets have changed.
			tc.SetCameraHeight();
			tc.SetCameraXPosition();
		}
	}
	
	
	public void Deactivate()
	{
		TugCamera tc = (TugCamera)Camera.main.GetComponent(typeof(TugCamera));
		
		if (tc != null)
		{
			// update the tugcamera with the original values
			tc.screenWidth = originalValues["screenWidth"];
			tc.zOffset = originalValues["zOffset"];
			tc.xOffset = originalValues["xOffset"];

			tc.SetCameraHeight();
			tc.SetCameraXPosition();
		}
	}


	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "camera.png", false);
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(transform.position, new Vector3(screenWidth, 1, screenWidth));
	}
}
