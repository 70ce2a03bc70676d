using UnityEngine;

/// <summary>
/// A shot. It flies along its forward at speed until its lifetime runs out, then it is removed.
/// Hits are found by the target's DamageableBehavior (OnTriggerEnter / OnCollisionEnter), which
/// calls Damage and ends the shot by setting lifetime to 0.
/// </summary>
public class BaseAmmo : MonoBehaviour {

	/// <summary>
	/// The object that fired the shot; DamageableBehavior.IsSelfFired spares it.
	/// </summary>
	public GameObject owner;
	public float damage = 10f;
	/// <summary>
	/// Units per second along the shot's forward.
	/// </summary>
	public float speed = 100f;
	/// <summary>
	/// Seconds left; the shot ends once this reaches 0.
	/// </summary>
	public float lifetime = 3f;

	/// <summary>
	/// Counts the lifetime down, then moves the shot. A shot with a non-kinematic rigidbody is
	/// carried by its velocity; any other shot is moved by its transform.
	/// </summary>
	public virtual void Update() {
		lifetime -= Time.deltaTime;
		if (lifetime <= 0f) {
			TimeUp();
			return;
		}

		if (rigidbody != null && !rigidbody.isKinematic) {
			rigidbody.velocity = transform.forward * speed;
		} else {
			transform.position += transform.forward * (speed * Time.deltaTime);
		}
	}

	/// <summary>
	/// Applies damage to the target through its DamageableBehavior and returns what was applied
	/// (after armour). The owner is never damaged, and a target with no DamageableBehavior takes 0.
	/// </summary>
	public virtual float Damage(GameObject target) {
		if (target == null || target == owner) return 0f;

		DamageableBehavior damageBehavior = target.GetComponent<DamageableBehavior>();
		if (damageBehavior == null) return 0f;

		return damageBehavior.Damage(owner, damage);
	}

	/// <summary>
	/// Called once the lifetime has run out: the shot is removed.
	/// </summary>
	protected virtual void TimeUp() {
		Destroy(gameObject);
	}
}
