/*
 * Each frame, this computes the flat unit direction from the main camera to this barrier. While
 * the player stays inside the trigger, it rewrites the player's rigidbody velocity to push it back
 * from the barrier.
 */
using UnityEngine;

public class CameraBarrier : MonoBehaviour
{
	public Vector3 direction;
	PanCamera panCam;
	public float rearAdjust = 1.2f;
	// Use this for initialization
	void Start () {
		panCam = Camera.main.GetComponent<PanCamera>();
	}
	
	// Update is called once per frame
	void Update () {
		// ignore height, simple left/right/forward/back direction
		if (Camera.main != null)
		{
			direction = transform.position - Camera.main.transform.position;
			direction.y = 0;
			direction = direction.normalized;
		}
	}

	void OnTriggerStay (Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			Vector3 velocity = other.gameObject.rigidbody.velocity;

			// A velocity heading the same way as direction.x is replaced with a small push back;
			// for example, direction.x of 0.8 gives an x velocity of -0.04.
			if ((direction.x < 0 && velocity.x < 0) || (direction.x > 0 && velocity.x > 0))
			{
				other.gameObject.rigidbody.velocity = new Vector3(-0.05f * direction.x, velocity.y, velocity.z);
			}
			else if (direction.z > 0 && velocity.z > 0)
			{
				other.gameObject.rigidbody.velocity = new Vector3(velocity.x, velocity.y, -0.05f * direction.z);
			}
			else
			{
				// Every other case, including sideways motion that matches neither test, sets z to
				// direction.z times rearAdjust, for example -1 × 1.2 = -1.2.
				other.gameObject.rigidbody.velocity = new Vector3(velocity.x, velocity.y, direction.z * rearAdjust);
			}
		}
			
	}
}
