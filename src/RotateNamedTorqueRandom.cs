using UnityEngine;

/// <summary>
/// Adds torque to named object, using random values for axis of rotation and speed.
/// </summary>

[AddComponentMenu("Animation/Rotate Named Torque Randomly")]
public class RotateNamedTorqueRandom : MonoBehaviour {
	
	public string namedObject;
	public float maxSpeed = 100.0f;
	public float minSpeed;
	
	private Transform tItem;
	
	// Use this for initialization
	void Start () {
		if (namedObject != null) {
			Transform[] children = gameObject.GetComponentsInChildren<Transform>();
			foreach(Transform child in children) {
				if (child.name == namedObject) {
					tItem = child;
				}
			}
		}
	}
	
	void FixedUpdate() {
		// Each axis is drawn separately, but one shared sign is applied below, so all three axes
		// flip together.
		Vector3 rotationInfluence = new Vector3(Random.Range(minSpeed,maxSpeed)*Time.deltaTime,Random.Range(minSpeed,maxSpeed)*Time.deltaTime,Random.Range(minSpeed,maxSpeed)*Time.deltaTime);
		if (tItem != null) {
			// Random.Range with int arguments excludes the maximum, so this gives 0 or 1 for an
			// even sign choice.
			tItem.GetComponent<Rigidbody>().AddTorque(rotationInfluence * (Random.Range(0,2) == 1 ? 1 : -1)); 
		}
	}
}
