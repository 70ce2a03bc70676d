/*
 * Spins a named descendant at a rate that follows this object's Rigidbody speed. That speed is
 * multiplied by speedFactor and clamped to minSpeed..maxSpeed.
 */
using UnityEngine;

[AddComponentMenu("Animation/Rotate Named Transform Velocity")]
public class RotateNamedVelocity : MonoBehaviour {
	
	public string namedObject;
	public Vector3 rotationInfluence;
	public float speed;
	public float speedFactor = 1.0f;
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
	
	// Update is called once per frame
	void Update () {
		if (tItem != null) {
			// With factor 1, a speed of 50 gives 50 and a speed of 150 gives 100. The code needs a
			// Rigidbody on this object.
			speed = Mathf.Clamp(rigidbody.velocity.magnitude*speedFactor,minSpeed,maxSpeed);
			tItem.Rotate(rotationInfluence*speed);
		}
	}
}
