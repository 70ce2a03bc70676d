/*
 * Follows a target in two stages. An internal point chases the target on each axis at its own rate
 * from speed. The transform then eases toward that point at rate 1.
 */
using UnityEngine;

public class TrackToTarget : MonoBehaviour {
	
	public GameObject target;
	public Vector3 speed;
	
	private Vector3 internalLocation;
	
	// Use this for initialization
	void Start () {
		if (target == null) {
			// With no target assigned, the object tagged Player is used.
			target = GameObject.FindWithTag("Player");
		}
		internalLocation = gameObject.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		// An axis with a speed of 0 never moves, so a speed.y of 0 keeps the starting height.
		internalLocation.x = Mathf.Lerp(internalLocation.x,target.transform.position.x,Time.deltaTime * speed.x);
		internalLocation.y = Mathf.Lerp(internalLocation.y,target.transform.position.y,Time.deltaTime * speed.y);
		internalLocation.z = Mathf.Lerp(internalLocation.z,target.transform.position.z,Time.deltaTime * speed.z);
		gameObject.transform.position = Vector3.Lerp(gameObject.transform.position,internalLocation,Time.deltaTime);
	}
}
