/*
 * Yaws a turret toward a target within range and fires every child BaseGun when three conditions
 * hold: the target is in range, it is within maxAngleDiff of forward, and, with carefulShooting,
 * three parallel rays find no blocker other than the target or ammo. Yaw tracking is limited to
 * targets within aperture degrees of the starting forward. A nonzero verticalAperture also pitches
 * the turret, with clamping. timeLastShot counts seconds since the last volley.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Enemies/Shooting Behavior")]
public class ShootingBehavior : MonoBehaviour, ITargeting {

	public GameObject target;
	public float range = 100f;
	public float rotateSpeed = 1f;
	public float maxAngleDiff = 10f;
	public float aperture = 90f;
	public bool carefulShooting = true;
	public Vector3 raycastOffset = new Vector3 (0f, 0f, 10f);
	public float visionWidth = 5f;
	public float verticalAperture;

	public float initialAngle;
	public Vector3 initialForward;

	public float timeLastShot;

	void Start() {
		if (target == null) {
			target = GameObject.FindWithTag ("Player");		
		}
		initialAngle = transform.rotation.eulerAngles.y;
		initialForward = transform.forward;
	}

	void Update() {
		if (target != null) {
			Vector3 toTarget = target.transform.position - transform.position;
			// Both angles are unsigned (0–180) and measured before this frame's turn, so the fire
			// check uses the pre-turn angle.
			float angleToTarget = Vector3.Angle (toTarget, transform.forward);
			float angleToInitTarget = Vector3.Angle(toTarget, initialForward);

			if (toTarget.magnitude <= range) {
				if(aperture > 0f || verticalAperture > 0f) {
					// Beyond aperture from the initial forward the turret stops yawing, but the
					// fire check below can still pass.
					if(!(angleToInitTarget > aperture || angleToInitTarget < -aperture)) {
						// LeftRight signs the angle so the turret turns the right way; rotateSpeed
						// is a per-frame fraction of it.
						angleToTarget *= TgHelper.LeftRight(transform.forward, toTarget, transform.up);
						transform.Rotate(new Vector3(0, Mathf.Lerp(0, angleToTarget, rotateSpeed), 0));
					}

					if(verticalAperture > 0f) {
						// LookAt aims straight at the target, then yaw is restored to its prior
						// value, roll is zeroed, and pitch is made signed and clamped. For
						// example, eulerAngles.x 350 becomes -10.
						float yValue = transform.rotation.eulerAngles.y;
						float zValue = transform.rotation.eulerAngles.z;
						transform.LookAt(target.transform.position);
						float xValue = transform.eulerAngles.x;

						if(verticalAperture > 180f) {
							transform.eulerAngles = new Vector3(Mathf.Clamp (xValue > 180f ? -(360f - xValue) : xValue, -verticalAperture, verticalAperture), yValue, 0);
						} else {
							transform.eulerAngles = new Vector3(Mathf.Clamp (xValue > 180f ? -(360f - xValue) : xValue, -verticalAperture, verticalAperture), yValue, 0);
						}
					}
				}

			}

			List<RaycastHit> hits = new List<RaycastHit>();
			RaycastHit hit;
			bool lineOfSight = true;

			if(carefulShooting) {

				float x = -1;
				// x takes -1, 0 and 1: the rays start at the left, centre and right, offset by
				// visionWidth along local x, and all run parallel to toTarget.
				for(; x <= 1; x++) {
					
					if (Physics.Raycast (transform.TransformPoint(new Vector3(x * visionWidth, 0, 0)), toTarget, out hit, range)) {
						
						// A hit on the target or on anything carrying BaseAmmo does not block. Any
						// other hit on any of the three rays clears lineOfSight.
						if (hit.transform.gameObject != target && hit.transform.gameObject.GetComponent<BaseAmmo> () == null) {
							lineOfSight = false;
						}
						
						hits.Add(hit);
						
					}
					
				}
			}

			// With carefulShooting, at least one ray must hit something; if all three miss,
			// nothing fires.
			if (hits.Count > 0 || !carefulShooting) {
				if (lineOfSight && Vector3.Distance (transform.position, target.transform.position) <= range && Mathf.Abs (angleToTarget) <= maxAngleDiff) {
					BaseGun[] guns = gameObject.GetComponentsInChildren<BaseGun>();
					foreach(BaseGun g in guns) {
						g.Fire();
					}
					timeLastShot = 0f;
				}
			}
		}

		timeLastShot += Time.deltaTime;

	}

	public void SetTarget(GameObject obj) {
		target = obj;
	}

	public void OnDrawGizmosSelected() {
		Vector3 lineStart;
		float x = -1;
		for(; x <= 1; x++) {
			// The gizmo offsets its lines along world x and draws them along forward rather than
			// toward the target.
			lineStart = transform.position + transform.forward + new Vector3 (x * visionWidth, 0f, 0f);
			Gizmos.DrawLine(lineStart, lineStart + transform.forward * range);
		}
	}

}
