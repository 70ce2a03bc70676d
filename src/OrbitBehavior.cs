/*
 * Moves the object each frame around centerTransform on a flat circle at the center's height. The
 * angle advances by orbitInfluence degrees per frame.
 */
using UnityEngine;

public class OrbitBehavior : MonoBehaviour {

	public Transform centerTransform;
	public float orbitInfluence = 0f;
	public float radius;
	public bool flip = false;
	public float currentOrbit = 0f;
	public float maxDrift = 2f;

	void Start () {
		radius = Vector3.Distance(transform.position, centerTransform.position);
	}
	
	// Update is called once per frame
	void Update () {
		Orbit();
	}

	public void Orbit() {
		if (centerTransform == null) {
			return;
		}
		
		transform.position = OrbitPosition(centerTransform.position, transform.position, orbitInfluence, currentOrbit);
		currentOrbit += orbitInfluence;
		// Wraps the angle back to 0 once it passes 360.
		if (currentOrbit > 360) { currentOrbit = 0; }
	}

	/// <summary>
	/// The radius is the current distance to center, and the angle is currentDeg plus orbitDeg. For
	/// example, with center at the origin, orbiter at (3,0,4) and a total of 90 degrees, it returns
	/// (0,0,5).
	/// </summary>
	public static Vector3 OrbitPosition (Vector3 center, Vector3 orbiter, float orbitDeg, float currentDeg) {
		float radius = Vector3.Distance(center, orbiter);
		Vector3 normal = (orbiter - center).normalized;
		Debug.Log(Mathf.Asin(normal.y) * 57.29578f);
		currentDeg += orbitDeg;
		if (currentDeg > 360) { currentDeg = 0; }
		float orbitRads = currentDeg * Mathf.Deg2Rad;
		float x = Mathf.Cos (orbitRads)*radius;
		float z = Mathf.Sin (orbitRads)*radius;
		orbiter = center + new Vector3 (x, 0f, z);
		return orbiter;
	}
}
