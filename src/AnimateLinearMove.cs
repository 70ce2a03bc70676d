using UnityEngine;

[AddComponentMenu("Animation/Animate Linear Movement")]
public class AnimateLinearMove : MonoBehaviour {
	public Vector3 startPosition;
	public Vector3 endPosition;
	public bool loop = true;
	public float speed = 1.0f;
	public float playRange;

	private Vector3 origin;
	
	// Use this for initialization
	public void Start () {
		// Snaps the object to startPosition, discarding its scene position.
		origin = this.transform.localPosition;
		this.transform.localPosition = startPosition;
		
	}
	
	// Update is called once per frame
	public void Update () {
		// Distance is measured from the current local position compared with the player's world
		// position, so a parent offset skews the range check.
		origin = this.transform.localPosition;
		// Only play animation if player is near.
		// Play-Range of 0 means always playing.
		if(playRange > 0 && Vector3.Distance(GameController.Instance.playerReference.transform.position, origin) > playRange)
			return;
		
		// Eases toward the end point by a share of the remaining distance each frame. It never
		// quite arrives, hence the 0.1 threshold below.
		this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, endPosition, Time.deltaTime * speed);
		if(loop && Vector3.Distance(transform.localPosition, endPosition) < 0.1f) {
			transform.localPosition = startPosition;
		}
	}
	
	// Display start and end point.
	// Display play range if in use (i.e. playrange > 0).
	public void OnDrawGizmosSelected() {
		
		// Avoid NaN error in the editor, where on certain occations
		// "this.transform.localPosition" was introducing zeros.
		if(origin == Vector3.zero)
			origin = transform.localPosition;
		
		if(playRange > 0) {
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(origin, playRange);
		}
		
		Gizmos.color = Color.green;
		Gizmos.DrawLine(startPosition, endPosition);
		
	}
}
