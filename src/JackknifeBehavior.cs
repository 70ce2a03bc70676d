/*
 * Gives the rigidbody one push when the target first comes within startDistance. Once the target
 * is within breakDistance, it zeroes the velocity and then pushes along breakVector every frame.
 * The didStart and didBreak flags keep each phase's one-time steps from repeating.
 */
using UnityEngine;

[AddComponentMenu("Enemies/Jacknife Behavior")]
public class JackknifeBehavior : MonoBehaviour {

	public GameObject target;
	public float startDistance = 100f;
	public float breakDistance = 30f;
	public float startForce = 100f;
	public float breakForce = 200f;
	public Vector3 startAxis = Vector3.right;
	Vector3 startVector = Vector3.right;
	public Vector3 breakVector = Vector3.forward;
	public bool randomBreak = false;

	bool didStart = false;
	bool didBreak = false;
	
	void Start() {
		if (target == null) {
			target = GameObject.FindWithTag ("Player");		
		}
		startVector = startAxis;
	}
	
	void Update() {
		if (target == null) {
			return;
		}
		Vector3 disp = transform.position - target.transform.position;
		// After didBreak is set, this branch runs every frame whatever the distance, so the break
		// force keeps being applied.
		if (didBreak || disp.magnitude <= breakDistance) {
			if(!didBreak) {
				gameObject.rigidbody.velocity = Vector3.zero;
				if(randomBreak) {
					// With randomBreak, the break direction is flipped with even odds, and only
					// once, on the first break frame.
					if(Random.Range (0f, 1f) > 0.5f) {
						breakVector = -breakVector;
					}
				}

			}
			gameObject.rigidbody.AddForce(breakVector * breakForce);
			didBreak = true;
		} else if (!didStart && disp.magnitude <= startDistance) {
			// Only the right and forward axes are adjusted: the push flips to left or back when
			// the object lies on the positive side of the target. For example, disp.x = 12 pushes
			// left, toward the target's x. Any other startAxis is used as set.
			if (startAxis == Vector3.right && disp.x > 0f) {
				startVector = Vector3.left;
			} else if (startAxis== Vector3.forward && disp.z > 0) {
				startVector = Vector3.back;
			}
			gameObject.rigidbody.AddForce(startVector * startForce);
			didStart = true;
		}
	}

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere (transform.position, startDistance);
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere (transform.position, breakDistance);
	}

}
