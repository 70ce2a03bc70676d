/*
 * Rotates a named descendant, or this object itself when namedObject is empty, by
 * rotationInfluence times speed degrees each frame, not scaled by time.
 */
using UnityEngine;

[AddComponentMenu("Animation/Rotated Named Transform")]
public class RotateNamed : MonoBehaviour {
	
	public string namedObject;
	public Vector3 rotationInfluence;
	public float speed;
	public bool random;
	public bool randomSpeed = true;
	
	private Transform tItem;
	
	// Use this for initialization
	void Start () {
		if (namedObject != string.Empty) {
			Transform[] children = gameObject.GetComponentsInChildren<Transform>();
			foreach(Transform child in children) {
				if (child.name == namedObject) {
					tItem = child;
				}
			}
		} else {
			tItem = gameObject.transform;
		}
		
		if (random) {
			// Each axis is drawn between 0 and its set component, then normalized; an all-zero
			// result stays zero.
			rotationInfluence = new Vector3(Random.Range(0.0f,rotationInfluence.x),Random.Range(0.0f,rotationInfluence.y),Random.Range(0.0f,rotationInfluence.z)).normalized;
		}
		
		if (randomSpeed) {
			// The speed set in the editor becomes the upper bound: a speed of 2 gives a value
			// between 0.001 and 2.
			speed = Random.Range(0.001f,speed);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (tItem != null) {
			tItem.Rotate(rotationInfluence*speed);
		}
	}
}
