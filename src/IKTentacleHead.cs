/*
 * Moves this object toward a target while the target stays within maxDistance of the root,
 * stopping at holdDistance; once the target is beyond that range, it pulls the object back toward
 * the root. Start falls back to the object tagged "Player" as the target. Each Update first sets
 * the goal point pos, then eases the object toward it.
 */
using UnityEngine;

public class IKTentacleHead : BaseEnemyBehavior {

	public Transform root;
	public GameObject target;
	public float holdDistance = 5f;
	public float visionRadius = 30f;
	public float maxDistance = 50f;
	public float speed = 1f;
	public float gravitateSpeed = 0.1f;
	public float moveSpeed = 0.5f;
	private Vector3 pos;

	public override void Start () {
	
		if (target == null) {
			target = GameObject.FindWithTag ("Player");		
		}
	}

	public override void Update () {
		MoveTowardsTarget ();
	}

	void MoveTowardsTarget() {

		if (target == null) {
			return;
		}
		float distanceToTarget = Vector3.Distance (transform.position, target.transform.position);
		float distanceToTargetFromRoot = Vector3.Distance (target.transform.position, root.position);
		if (distanceToTargetFromRoot < maxDistance) {
			Vector3 targetDir = (target.transform.position - transform.position).normalized;
			if (distanceToTarget > holdDistance) {
				// Inside holdDistance, pos keeps its previous value, so the object keeps easing
				// toward that older goal.
				pos = transform.position + targetDir * speed;
			}
			transform.LookAt(target.transform);
		} else {
			pos = Vector3.Lerp (transform.position, root.position, gravitateSpeed * Time.deltaTime);
		}


		// moveSpeed is a per-frame fraction and is not scaled by time: at 0.5, each frame closes
		// half the remaining gap to pos.
		transform.position = Vector3.Lerp (transform.position, pos, moveSpeed);
	}

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere (root.position, maxDistance);
		Gizmos.DrawSphere (root.position, 2f);
	}



}
