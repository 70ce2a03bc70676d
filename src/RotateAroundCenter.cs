using UnityEngine;

public class RotateAroundCenter : MonoBehaviour {
	public Vector3 rotationInfluence;
	public float speed;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// This orbits the world origin, not the parent, at speed degrees per second.
		transform.RotateAround(Vector3.zero,rotationInfluence,Time.deltaTime * speed);
	}
}
