/*
 * Makes an object hover by easing it toward random points near its starting local position.
 * LevelSelSecondary reads targetPosition.x from its container to sway along with it.
 */
using UnityEngine;

public class MaintainElevation : MonoBehaviour
{
	public Vector3 targetPosition;
	public Vector3 startPosition;
	public float distance = 0.25f;
	
	// Use this for initialization
	void Start ()
	{
		this.startPosition = transform.localPosition;
		// The first target may differ by up to distance on x and z, but only half of it on y.
		this.targetPosition = new Vector3(Random.Range(this.startPosition.x - this.distance, this.startPosition.x + this.distance), 
										  Random.Range(this.startPosition.y - this.distance * 0.5f, this.startPosition.y + this.distance * 0.5f), 
										  Random.Range(this.startPosition.z - this.distance, this.startPosition.z + this.distance));
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Vector3.Distance(transform.localPosition, this.targetPosition) < 0.01f)
		{
			this.targetPosition = new Vector3(Random.Range(this.startPosition.x - this.distance, this.startPosition.x + this.distance), 
											  Random.Range(this.startPosition.y - this.distance, this.startPosition.y + this.distance), 
											  Random.Range(this.startPosition.z - this.distance, this.startPosition.z + this.distance));
		
			// Pulling 75% back to the start limits later targets to a quarter of distance; 0.25
			// gives at most 0.0625.
			this.targetPosition = Vector3.Lerp(this.targetPosition, this.startPosition, 0.75f);
		}
		
		// At a rate of 0.1 times deltaTime the object creeps, taking many seconds to reach each
		// target.
		transform.localPosition = Vector3.Slerp(transform.localPosition, this.targetPosition, Time.deltaTime * 0.1f);
	}
}
