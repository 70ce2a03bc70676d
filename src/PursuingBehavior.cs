/*
 * Sets the rigidbody's velocity to chase the target every delay seconds, trying to hold
 * holdDistance from it, and turns to face the target every frame. The target falls back to
 * GameController's playerReference.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("Enemies/Pursuing Behavior")]
public class PursuingBehavior : BaseEnemyBehavior {

	public GameObject target;
	public float holdDistance = 40f;
	public float randomness = 10f;

	public float delay = 0.01f;
	public float forwardWeight = 1f;
	public float pursueWeight = 1f;

	public bool kamikaze;
	public float kamikazeDistance = 75f;
	public float kamikazeSpeedBoost = 2f;

	private float timer = 0;

	public override void Start () {
		base.Start ();

		if (target == null) {
			target = GameController.Instance.playerReference;		
		}

	}

	public override void Update () {
		base.Update ();
		if (target == null) {
			return;
		}

		timer += Time.deltaTime;
		if(timer >= delay) {
			MoveTowardsTarget ();
			timer = 0;
		}
		transform.LookAt (target.transform);
	}

	void MoveTowardsTarget() {
		Vector3 disp = target.transform.position - transform.position;
		// The value is signed: negative inside the hold ring. For example, 30 units away with
		// holdDistance 40 gives -10, so a non-kamikaze moves away.
		float distToTarget = disp.magnitude - holdDistance;
		float speed;
		Vector3 unitVector = disp.normalized;

		// If we're too close to the target; a kamikaze keeps diving at it
		if (distToTarget < 0 && !kamikaze) {
			unitVector *= -1;			// Flip the direction of the unit vector
		}

		// If it's kamikazi behavior
		if (kamikaze && distToTarget < kamikazeDistance) {
			// This branch also covers a kamikaze inside the hold ring, because any negative
			// distance is below kamikazeDistance. It flies straight at 1.5 times maxSpeed.
			speed = maxSpeed * 1.5f;
			rigidbody.velocity = unitVector * speed;
		}

		else {
			// Speed is the distance from the ring, clamped to [minSpeed, maxSpeed]; for example,
			// 10 off the ring with limits 5–20 gives 10. The blend of old velocity, pull and
			// jitter is then rescaled to that speed.
			speed = Mathf.Clamp (Mathf.Abs (distToTarget), minSpeed, maxSpeed);
			Vector3 forwardVector = rigidbody.velocity * forwardWeight;
			Vector3 pursueVector = unitVector * pursueWeight;
			Vector3 randomVector = (randomness > 0)? new Vector3(Random.Range(-1f, 1f), Random.Range (-1f, 1f), Random.Range (-1f, 1f)) * randomness : Vector3.zero;
			rigidbody.velocity = forwardVector + pursueVector + randomVector;
			rigidbody.velocity = rigidbody.velocity * (speed / rigidbody.velocity.magnitude);
		}
	}


}
