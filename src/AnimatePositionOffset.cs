/*
 * Wanders the object among randomly placed stops around its start, moving each axis at its own
 * speed. Start builds the stops, Update eases toward the current one and advances the index once
 * it gets within 0.1.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatePositionOffset : MonoBehaviour {
	
	List<Vector3> positions;
	int currentTarget;
	public Vector3 offset;
	public Vector3 speed;
	public bool loop = true;
	/// <summary>
	/// Must be at least 1, because Update reads positions[currentTarget].
	/// </summary>
	public int numberOfStops = 10;
	
	Vector3 originalPosition;

	Vector3 currentSpeed;

	// Use this for initialization
	void Start () {
		positions = new List<Vector3>();
		originalPosition = transform.localPosition;
		currentSpeed = speed;
		
		for(int index = 0; index < numberOfStops; index ++) {
			Vector3 pos = new Vector3(transform.localPosition.x + Random.Range(-offset.x, offset.x), transform.localPosition.y + Random.Range(-offset.y, offset.y), transform.localPosition.z + Random.Range(-offset.z, offset.z));
			// Averaging with the start halves the random spread, so with offset.x = 2 the stops
			// lie within ±1 on x.
			pos = (pos + transform.localPosition) * 0.5f;
			positions.Add(pos);
		}
	}
	
	bool running;
	// Update is called once per frame
	void Update () {
		running = true;
		// When loop is set, the index wraps to 0 the frame after it reaches the last stop.
		if(currentTarget >= positions.Count - 1 && loop) {
			currentTarget = 0;
		} else if(currentTarget < positions.Count - 1 && Vector3.Distance(transform.localPosition, positions[currentTarget]) < 0.1f) {
			currentTarget ++;
			currentSpeed = new Vector3(Random.Range(0.01f, speed.x), Random.Range(0.01f, speed.y), Random.Range(0.01f, speed.z));
		}
		// Beyond 0.5 the distance itself speeds up the approach. Nearer than that, 1 − distance is
		// used instead, so a gap of 0.2 gives 0.8.
		float ease = Vector3.Distance(transform.localPosition, positions[currentTarget]) ;
		
		if(ease < 0.5f) {
			ease = 1-ease;
		}
		transform.localPosition = new Vector3(Mathf.Lerp(transform.localPosition.x, positions[currentTarget].x, Time.deltaTime * (currentSpeed.x+ ease)),
                               				Mathf.Lerp(transform.localPosition.y, positions[currentTarget].y, Time.deltaTime * (currentSpeed.y + ease) ),
                               				Mathf.Lerp(transform.localPosition.z, positions[currentTarget].z, Time.deltaTime * (currentSpeed.z + ease) ));
	}
	void OnDrawGizmos() {
	
		if(running)	{
			// A cube of size offset spans ±offset/2, the same extent as the stops.
			Gizmos.DrawWireCube(originalPosition, offset);
		}
		else {
		Gizmos.DrawWireCube(transform.localPosition, offset);
		}
	}
}
