/*
 * Slides a named descendant along translationVector by an amount requested through AnalogSignal. A
 * signal is taken only while idle, and only if it is larger than speed. The item moves by speed
 * units per frame, then by the remainder. Its position is frozen when the move ends.
 */
using UnityEngine;

/// <summary>
/// Translate named object along named axis, using analog values.
/// </summary>
public class TranslateAnalog : MonoBehaviour, IAnalog {

	public string namedObject;
	public Vector3 translationVector;
	public float speed; //Normalized
	
	public float appliedSignal;
	public float targetSignal;
	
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
					tItem.position += (translationVector * speed);
					appliedSignal += speed;
				} else {
					// Example: applied 0, signal 5, speed 2. The item steps to 2 and then 4. At 4,
					// adding 2 gives 6, which is not below 5, so diff is 1 and the move ends at 5.
					float diff = targetSignal - appliedSignal;
					tItem.position += (translationVector*diff);
					appliedSignal += diff;
					isActive = false;
					// This needs a Rigidbody on tItem. Later signals still move the transform
					// directly, since they bypass the frozen constraints.
					tItem.rigidbody.constraints = tItem.rigidbody.constraints | 
							RigidbodyConstraints.FreezePositionX |
							RigidbodyConstraints.FreezePositionY |
							RigidbodyConstraints.FreezePositionZ;
				}
			}
		}
	}

	public void AnalogSignal (float signal) {
		if (signal > speed) {
			if (!isActive) {
				// The target is clamped to 0..maxSignal.
				targetSignal = Mathf.Clamp(appliedSignal+signal,0.0f,maxSignal);
				isActive = true;
			}
		}
	}
}
