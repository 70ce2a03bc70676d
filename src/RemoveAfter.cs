using UnityEngine;

/// <summary>
/// Once doRemove is set, the object is destroyed after more than duration seconds plus after.
/// </summary>
public class RemoveAfter : MonoBehaviour {

	public float after = 1F;
	public float duration; 
	public bool doRemove;
	private float tick;

	// Update is called once per frame
	void Update () {
		if(!doRemove) return;
		tick+= Time.deltaTime;
		// Destroy may be requested again each frame until the object is gone.
		if(tick > duration)
			Destroy(gameObject, after);
	}
}
