/*
 * Once the target comes within visionRange, flies the rigidbody in FixedUpdate through a loop of
 * waypoints given as offsets from basePosition; after activation, isActive is never cleared. At
 * the end of each lap, basePosition moves to the last reached point, so every lap starts where the
 * previous one ended. The path therefore drifts by the last offset each lap.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("Enemies/Pattern")]
public class PatternBehavior : BaseEnemyBehavior, ITargeting {

	public GameObject target;
	public float visionRange = 100f;
	public List<Vector3> points = new List<Vector3>();
	public int nextIndex = 0;
	public bool alignToNormal = true;
	public float turningWeight = 1f;
	public Vector3 nextPoint = Vector3.zero;
	public Vector3 basePosition = Vector3.zero;

	private Vector3 initRot;

	public bool isActive = false;

	private Vector3 prevTilt;

	public override void Start () {
		base.Start ();
		initRot = transform.rotation.eulerAngles;
		basePosition = transform.position;

		if (points.Count > 0) {
			nextPoint = transform.position + points [0];	
		} else {
			nextPoint = transform.position;
		}

		if (target == null) {
			target = GameObject.FindWithTag ("Player");		
		}

		// A zero or negative weight is replaced by 1. The weight divides the arrival margin and
		// scales the turn.
		if (turningWeight <= 0) {
			turningWeight = 1;
			Debug.Log("turning weight cannot be less than 0");
		}
	}
	
	public override void Update () {
		base.Update ();

		if (Vector3.Distance (transform.position, target.transform.position) <= visionRange) {
			isActive = true;		
		}

	}

	void FixedUpdate() {
		if (!isActive || points.Count == 0)
			return;

		float speed = Random.Range (minSpeed, maxSpeed);

		// A waypoint counts as reached within speed divided by turningWeight. For example,
		// velocity 10 with weight 2 gives a margin of 5 units.
		if (Velrano.Helper.EqualWithinMarginOfError(transform.position, nextPoint, rigidbody.velocity.magnitude / turningWeight)) {
			nextIndex++;
			if(nextIndex >= points.Count) {
				nextIndex = 0;
				// Example: with offsets (10,0,0) and (0,0,10), each lap shifts basePosition by
				// (0,0,10).
				basePosition = nextPoint;
			}
			nextPoint = basePosition + points[nextIndex];
		}

		Vector3 dir = (nextPoint - transform.position).normalized;
		// Adds dir scaled by turningWeight to the current velocity, then rescales the result to
		// exactly speed. A higher weight therefore turns faster. Speed is drawn again each physics
		// step between minSpeed and maxSpeed.
		rigidbody.velocity = (rigidbody.velocity + (dir * turningWeight)) * speed;
		rigidbody.velocity = rigidbody.velocity * (speed / rigidbody.velocity.magnitude);

		if (alignToNormal) {
			// The object faces against its velocity, then rolls about its local z by the x or z
			// velocity, clamped to ±30 degrees.
			transform.forward = -rigidbody.velocity.normalized;
			float tilt = (transform.forward.z > transform.forward.x)? rigidbody.velocity.x : rigidbody.velocity.z;
			transform.Rotate(new Vector3(0, 0, Mathf.Clamp(tilt, -30, 30)));
		}


	}

	public void SetTarget(GameObject obj) {
		target = obj;
	}

	void OnDrawGizmosSelected() {

		Vector3 first = Vector3.zero;
		Vector3 second = Vector3.zero;
		// Draws each leg from basePosition, so laps already done are not shown.
		for (int i = 0; i < points.Count; i++) {
			if(i == 0) {
				first = basePosition;
			} else {
				first = basePosition + points[i - 1];
			}
			second = basePosition + points[i];
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(second, 1);
			Gizmos.DrawLine(first, second);
		}

		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (nextPoint, 2f);

		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere (transform.position, visionRange);
	}

}
