/*
 * Drives a rigidbody toward a target with alternating x and z velocity kicks while the target is
 * within visionRange, and puts the body to sleep beyond three times that range. It also turns the
 * object to face a look point that trails the target. Start falls back to the "Player"-tagged
 * object as the target, adds an ObjectExplosionBehavior if none is present, and builds three child
 * trail renderers. With isMemberOfComposite set, Update only records currentVelocity and does no
 * movement. MinForce and MaxForce read and write the base class's minSpeed and maxSpeed.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Enemies/Jellyfish")]
[RequireComponent (typeof (Rigidbody))]
public class JellyfishEnemyBehavior : BaseEnemyBehavior, IEnemyMovement, ITargeting {

	public GameObject target;
	public float visionRange = 200;
	public float slackness = 0.01f;

	private string lastAxis = "z";

	public Vector3 currentVelocity;

	public bool isMemberOfComposite = false;

	public List<GameObject> trails;
	public List<Vector2> trailTimers;

	private Vector3 oldLook;

	public override void Start () {
		base.Start ();

		if (target == null) {
			target = GameObject.FindWithTag ("Player");		
		}

		if (gameObject.GetComponent<ObjectExplosionBehavior>() == null) {
			gameObject.AddComponent<ObjectExplosionBehavior>();			
		}

		trails = new List<GameObject>();
		trailTimers = new List<Vector2>();

		// Each trail sits at a random spot within 35% of the child mesh's x and z size either side
		// of centre. Its timer gets a random x between 0.1 and 3 and a zero y.
		for (int i = 0; i < 3; i++) {
			GameObject trail = new GameObject();
			trail.transform.parent = transform;

			float width = gameObject.GetComponentInChildren<MeshFilter>().mesh.bounds.size.x * 0.35f;
			float depth = gameObject.GetComponentInChildren<MeshFilter>().mesh.bounds.size.z * 0.35f;
			trail.transform.localPosition = new Vector3 (Random.Range (-width, width), 0f, Random.Range (-depth, depth));
			trail.transform.localScale = new Vector3 (1, 1, 1);

			TrailRenderer tr = trail.AddComponent<TrailRenderer>();
			tr.material = (Material)Resources.Load("Materials/Stream", typeof(Material));
			tr.material.mainTextureScale = new Vector2(0.2f, 0.75f);
			tr.material.SetColor("_TintColor", new Color (0.75f, 0, 0.5f, 1));
			trails.Add(trail);

			trailTimers.Add(new Vector2(Random.Range (0.1f, 3f), 0f));
		}
	}
	
	public override void Update () {
		base.Update ();

		currentVelocity = rigidbody.velocity;

		if (isMemberOfComposite) {
			return;
		}

		MoveTowardsTarget ();
		transform.LookAt (oldLook);
		// oldLook moves a deltaTime fraction of the way to the target each frame, so facing lags
		// behind the target. It starts at the zero vector.
		oldLook = Vector3.Lerp (oldLook, target.transform.position, Time.deltaTime);
	}


	void MoveTowardsTarget() {

		// Outside three times visionRange the body sleeps; inside it, the body is woken.
		if(Mathf.Abs(Vector3.Distance(gameObject.transform.position, target.transform.position)) < visionRange * 3) {
			rigidbody.WakeUp ();
		} else {
			rigidbody.Sleep ();
		}

		if(Mathf.Abs (Vector3.Distance(gameObject.transform.position, target.transform.position)) <= visionRange) {
			// A kick fires when either horizontal speed drops below slackness. lastAxis
			// alternates, so after a z kick the next sets x velocity and the one after sets z,
			// producing a zigzag. The sign of each kick points toward the target's side on that
			// axis.
			if (Mathf.Abs(rigidbody.velocity.x) < slackness || Mathf.Abs(rigidbody.velocity.z) < slackness) {
				float force = Random.Range(MinForce, MaxForce);

				switch (lastAxis) {
				case "x":
					if(transform.position.z < target.transform.position.z) {
						rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, force);
					} else {
						rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, force * -1);			
					}
					lastAxis = "z";
					break;
				case "z":
					if(transform.position.x < target.transform.position.x) {
						rigidbody.velocity = new Vector3(force, rigidbody.velocity.y, rigidbody.velocity.z);
					} else {
						rigidbody.velocity = new Vector3(force * -1, rigidbody.velocity.y, rigidbody.velocity.z);			
					}
					lastAxis = "x";
					break;
				default: break;
				}

			}

			// Without gravity, each in-range frame slerps velocity 10% toward zero, which acts as
			// drag.
			if (!rigidbody.useGravity) {
				rigidbody.velocity = Vector3.Slerp (rigidbody.velocity, Vector3.zero, 0.1f);
			}
		}
	}

	public float MinForce { get { return minSpeed; } set { minSpeed = value; } }
	public float MaxForce { get { return maxSpeed; } set { maxSpeed = value; } }

	public void SetTarget(GameObject obj) {
		target = obj;
	}

}
