/*
 * Runs the end-of-level sequence when the player enters this trigger. It hides the point-drop
 * meters, disables TugCamera, raises every train link's tensileStrength to 1000, starts the camera
 * and player coroutines, and calls EndLevel. Both coroutines set blockPlayerInput. Each coroutine
 * then visits its points in order, stepping with Mathfx.Hermite and waiting delay seconds per
 * step. It moves on to the next point once within a distance equal to its speed setting. The
 * camera looks at the player after each step. The player's collider is turned off only after the
 * final player point is reached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraSwoop : MonoBehaviour
{
	public List<GameObject> camPoints, playerPoints;
	public float camSpeed = 1, playerSpeed = 1, delay = 0.02f;

	Camera cam;
	GameObject player;

	void Start ()
	{
		this.cam = Camera.main;
		player = GameController.Instance.playerReference;
	}

	void Update()
	{
	}

	// Do camera swoop on eoc trigger
	public void OnTriggerEnter (Collider c)
	{
		if (c.gameObject.tag == "Player")
		{
			DisableUIElements();
			
			Camera.main.GetComponent<TugCamera>().enabled = false;

			// set the train so that the links can't break
			PlayerController hookController = c.GetComponent<PlayerController>();
			List<TrainLink> links = hookController.trainRef.links;

			for (int i = 0; i < links.Count; i++)
			{
				links[i].tensileStrength = 1000;
			}
			
			StartCoroutine (DoCameraSwoop ());
			StartCoroutine (DoPlayerMovement ());
			
			MetaSFX.Instance.EndLevel();
		}
	}

	// make the camera swoop and lerp smoothly
	public IEnumerator DoCameraSwoop ()
	{
		InputController.Instance.blockPlayerInput = true;
		for (int i = 0; i < camPoints.Count; i++)
		{
			// continue until close to destination
			while (Vector3.Distance(cam.transform.position, camPoints[i].transform.position) > this.camSpeed)
			{
				// The interpolation amount is the last frame's deltaTime scaled by camSpeed, not
				// the delay waited between steps.
				cam.transform.position = Mathfx.Hermite(cam.transform.position, camPoints[i].transform.position, Time.deltaTime * this.camSpeed);
				cam.transform.LookAt(this.player.transform);
				yield return new WaitForSeconds(this.delay);
			}
		}
	}

	public IEnumerator DoPlayerMovement ()
	{
		InputController.Instance.blockPlayerInput = true;
		// disable controller so physics are frozen
		player.GetComponent<PlayerController>().enabled = false;
		
		// reset velocity
		this.player.rigidbody.velocity = Vector3.zero;
		this.player.transform.eulerAngles = Vector3.zero;
		player.GetComponent<DamageableBehavior>().invulnerable = true;

		for (int i = 0; i < this.playerPoints.Count; i++)
		{
			while (Vector3.Distance(player.transform.position, this.playerPoints[i].transform.position) > this.playerSpeed)
			{
				player.transform.position = Mathfx.Hermite(this.player.transform.position, playerPoints[i].transform.position, Time.deltaTime * this.playerSpeed);
				// Turns the player toward the point 10% farther out along its own position vector,
				// facing away from the world origin.
				player.transform.LookAt(this.player.transform.position * 1.1f);
				yield return new WaitForSeconds(this.delay);
			}
		}
		this.player.GetComponent<Collider>().enabled = false;
	}

	private void DisableUIElements()
	{
		// disable the point drop meters
		GameObject[] points = GameObject.FindGameObjectsWithTag("PointDrop");
		
		foreach (GameObject point in points)
		{
			AstronautBehavior ab = point.GetComponent<AstronautBehavior>();
			
			// Only PointDrop objects that have an AstronautBehavior with a meter are touched; the
			// others are skipped.
			if (ab != null && ab.meter != null)
			{
				ab.meter.SetActive(false);
			}
		}
	}

	// draw debug cameras
	public void OnDrawGizmos()
	{
		
		Gizmos.color = Color.green;

		for (int point = 0; point < this.camPoints.Count; point++)
		{
			Gizmos.DrawSphere (this.camPoints[point].transform.position, 2f);

			if(point < this.camPoints.Count - 1)
				Gizmos.DrawLine(this.camPoints[point].transform.position, this.camPoints[point + 1].transform.position);
		}

		Gizmos.color = Color.red;

		for (int point = 0; point < this.playerPoints.Count; point++)
		{
			Gizmos.DrawSphere (this.playerPoints[point].transform.position, 2f);
			
			if(point < this.playerPoints.Count - 1)
				Gizmos.DrawLine(this.playerPoints[point].transform.position, this.playerPoints[point + 1].transform.position);
		}
	}
}
