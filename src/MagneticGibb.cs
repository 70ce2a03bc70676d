/*
 * Pulls a physics piece toward a point on the nearest Scenery-tagged object within visionRange.
 * The SelectTarget coroutine picks or drops the target at random intervals while the piece is
 * neither connected nor inactive. FixedUpdate applies the pull force, marks the piece connected
 * once it is within the target's size, and ramps its drag and mass up or down. The piece's height
 * is held at startY throughout.
 */
using UnityEngine;
using System.Collections;


[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class MagneticGibb : Gibb, IActivatable {

	public float visionRange = 100.0f;
	public GameObject targetObject;
	public Vector3 targetOffset;
	public float targetObjectScale = 10.0f;
	public bool isActive = true;
	private TrainBehavior playerTrain;
	
	void Start () {
		startY = transform.position.y;

		GameObject playerObject = GameObject.FindWithTag("Player");
		// A Player-tagged object must exist when this starts.
		playerTrain = playerObject.GetComponentInChildren<TrainBehavior>();
		
		StartCoroutine("SelectTarget");
	}
	
	void Update () {
		
	}

	void FixedUpdate() {
		if (targetObject == null || isActive == false) {
			return;
		}

		float pullFactor = 0.75f;
		if (playerTrain == null) {
			Debug.LogWarning("Cannot find player train, quitting simulation.");
			return;
		}

		// Pieces already in the player's train are pulled with a factor of 0.1 instead of 0.75.
		if (playerTrain.pods.Contains(this.gameObject)) {
			pullFactor = 0.1f;
		}

		Vector3 path = (targetObject.transform.position + targetOffset) - transform.position;
		float magnitude = Mathf.Abs(Vector3.Distance(targetObject.transform.position + targetOffset, transform.position));
		magnitude = Mathf.Min(visionRange, magnitude);
		// Force grows as the piece nears the target: at distance 20 with visionRange 100 the pull
		// is path times 80 times pullFactor, and is zero at or beyond visionRange.
		gameObject.rigidbody.AddForce(path * (visionRange - magnitude) * pullFactor);

		// Within the target's size, drag, angular drag and mass close in on 200, 100 and 200. With
		// a 0.02 s step they move a fifth of the remaining gap each step. Outside, they relax
		// toward 0, 0 and 1 at a fiftieth per step.
		if (magnitude < targetObjectScale) {
			isConnected = true;
			gameObject.rigidbody.angularDrag = Mathf.Lerp(gameObject.rigidbody.angularDrag, 100, Time.deltaTime * 10.0f);
			gameObject.rigidbody.drag = Mathf.Lerp(gameObject.rigidbody.drag, 200, Time.deltaTime * 10.0f);
			gameObject.rigidbody.mass = Mathf.Lerp(gameObject.rigidbody.mass, 200, Time.deltaTime * 10.0f);

			
		} else {
			isConnected = false;
			gameObject.rigidbody.angularDrag = Mathf.Lerp(gameObject.rigidbody.angularDrag, 0, Time.deltaTime);
			gameObject.rigidbody.drag = Mathf.Lerp(gameObject.rigidbody.drag, 0, Time.deltaTime);
			gameObject.rigidbody.mass = Mathf.Lerp(gameObject.rigidbody.mass, 1, Time.deltaTime);
		}

		// Height is pinned to startY, so the pull only moves the piece horizontally.
		transform.position = new Vector3(transform.position.x, startY, transform.position.z);
	}



	private IEnumerator SelectTarget() {

		while (true) {
			// Checks again after a random pause of up to one second; connected or inactive pieces
			// keep their target.
			yield return new WaitForSeconds(Random.Range(0.0f, 1.0f));
			
			if (isConnected || isActive == false) {
				continue;
			}

			if (targetObject != null) {
				// A target that has drifted beyond visionRange is dropped, and the new search
				// waits for the next pass.
				if (Vector3.Distance (targetObject.transform.position, transform.position) > visionRange) {
					targetObject = null;
					continue;
				}
			}

			GameObject[] results = GameObject.FindGameObjectsWithTag("Scenery");
			int closestSelection = -1;
			// Starting the best distance at visionRange limits the search to Scenery objects
			// nearer than that.
			float closestDistance = visionRange;
			for (int i = 0; i < results.Length; i++) {
				GameObject g = results[i];
				float distance = Mathf.Abs(Vector3.Distance(g.transform.position, transform.position));
				if (distance < closestDistance) {
					closestDistance = distance;
					closestSelection = i;
				}
			}
			if (closestSelection > -1) {
				targetObject = results[closestSelection];
				EncircleItAnimation.Encircle(this.gameObject, 5, 10.0f, 30, EncircleItAnimation.darkGray);
				Mesh m = targetObject.GetComponentInChildren<MeshFilter>().mesh;
				// The aim point is a random vertex of the target's mesh scaled by its x scale; the
				// capture size is the mesh depth times that scale.
				targetOffset = m.vertices[Random.Range(0, m.vertices.Length-1)] * targetObject.transform.localScale.x;
				targetOffset.y = targetObject.transform.position.y;
				targetObjectScale = m.bounds.size.z * targetObject.transform.localScale.x;
			}
		}

	}

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(transform.position, visionRange);
		if (targetObject != null) {
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(targetObject.transform.position + targetOffset, 2.9f);

			Gizmos.color = Color.black;
			Gizmos.DrawWireSphere(targetObject.transform.position + targetOffset, 3);
		}
	}


	public void Activate() {
		if (!isActive) {
			isActive = true;
		}
	}
	
	public void Deactivate() {
		if (isActive) {
			isActive = false;
			isConnected = false;
		}
	}
}
