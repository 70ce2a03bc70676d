/*
 * Pushes this object's Rigidbody with velocityToApply, either as set or with each axis drawn at
 * random within plus or minus its component. One push happens at Start, and LateUpdate repeats it,
 * scaled by mass, each time the countdown resets.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ApplyVelocity : MonoBehaviour {
	
	public Vector3 velocityToApply;
	public bool randomlyApply = false;
	public float applyEverySeconds = 0f;
	
	private Vector3 velocity;
	private float ticker;
	
	// Use this for initialization
	void Start () {
		SetVelocity();
		gameObject.rigidbody.AddForce(velocity);
		ticker = applyEverySeconds;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (applyEverySeconds != 0.0f) {
			ticker -= Time.deltaTime;
			if (ticker < 0.01f) {
				ticker = applyEverySeconds;
			}
		}
		
		// When applyEverySeconds is 0, ticker stays 0 and matches, so the force is applied every
		// frame.
		if (ticker == applyEverySeconds) {
			gameObject.rigidbody.AddForce(velocity*gameObject.rigidbody.mass);
		}
		
		SetVelocity();
	}
	
	public void SetVelocity() {
		if (randomlyApply) {
			velocity = new Vector3(Random.Range(-velocityToApply.x,velocityToApply.x),Random.Range(-velocityToApply.y,velocityToApply.y),Random.Range(-velocityToApply.z,velocityToApply.z));
		} else {
			velocity = velocityToApply;
		}
	}
}
