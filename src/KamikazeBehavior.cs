using UnityEngine;

[RequireComponent(typeof(Collider))]

public class KamikazeBehavior : MonoBehaviour, ITargeting {

	public GameObject target;
	public float damage = 50f;
	public bool dieOnCollision = true;

	// Use this for initialization
	void Start () {
	
		if (target == null) {
			target = GameObject.FindWithTag ("Player");		
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Raises the collision enter event.
	/// Damages or kills player or ally on collision
	/// </summary>
	/// <param name="collision">Collision.</param>
	void OnCollisionEnter (Collision collision) {
		TrainMarker trainMarker = collision.gameObject.GetComponent<TrainMarker> ();
		// Hits count when they touch the target itself or a train car whose ship is the target.
		if (collision.gameObject == target || (trainMarker != null && trainMarker.ship == target)) {
			DamageableBehavior db = collision.gameObject.GetComponent<DamageableBehavior> ();
			if (db != null) {
				db.Damage (gameObject, damage);		
			}

			if (dieOnCollision) {
				db = gameObject.GetComponent<DamageableBehavior>();
				// Zeroing damage stops any further contact from doing damage in the frames before
				// removal.
				damage = 0f;
				if(db != null) {
					// Negative health leaves the death handling to DamageableBehavior.
					db.currentHealth = -1f;
				} else {
					Destroy(this);
					Destroy(gameObject);
				}
			}

		}
	}

	public void SetTarget(GameObject obj) {
		target = obj;
	}

}
