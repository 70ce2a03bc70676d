/*
 * Turns a named descendant by an amount requested through AnalogSignal. A signal is taken only
 * while idle, and only if it is larger than speed. Update then rotates about rotationInfluence by
 * speed degrees per frame, not scaled by time, and ends with the remainder.
 */
using UnityEngine;

[AddComponentMenu("Animation/Rotate Analog")]
public class RotateAnalog : MonoBehaviour, IAnalog {
	
	public string namedObject;
	public Vector3 rotationInfluence;
	public float speed;
	public float appliedSignal;
	public float targetSignal;
	public bool lockOnCompletion = false;
	
	private Transform tItem;
	
	public bool isActive = false;
	public float maxSignal = 360.0f;
	
	// Use this for initialization
	void Start () {
		if (namedObject != null) {
			Transform[] children = gameObject.GetComponentsInChildren<Transform>();
			foreach(Transform child in children) {
				if (child.name == namedObject) {
					// If several children share the name, the last match wins.
					tItem = child;
				}
			}
		}
	}

	void Update () {
		if (tItem != null) {
			if (isActive) {
				if (appliedSignal + speed < targetSignal) {
					tItem.Rotate(rotationInfluence,speed);
					appliedSignal += speed;
				} else {
					// Example: applied 80, target 100, speed 15. One frame turns 15 to reach 95.
					// Next, 95 plus 15 is not below 100, so diff is 5 and the turn ends at exactly
					// 100.
					float diff = targetSignal - appliedSignal;
					tItem.Rotate(rotationInfluence,diff);
					appliedSignal += diff;
					isActive = false;
					if (lockOnCompletion) {
						// This needs a Rigidbody on tItem.
						tItem.rigidbody.constraints = tItem.rigidbody.constraints | 
							RigidbodyConstraints.FreezeRotationX |
							RigidbodyConstraints.FreezeRotationY |
							RigidbodyConstraints.FreezeRotationZ;
					}
				}
			}
		}
	}

	public void AnalogSignal (float signal) {
		if (signal > speed) {
			if (!isActive) {
				// The target is clamped to 0..maxSignal, so a request past 360 stops at 360.
				targetSignal = Mathf.Clamp(appliedSignal+signal,0.0f,maxSignal);
				isActive = true;
			}
		}
	}
}
