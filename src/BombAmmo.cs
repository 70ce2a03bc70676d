using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A bomb or mine. It stays where it was laid (or rides on the object it was added to, as on a
/// Fatboy pod) and arms after armDelay. Once armed, its lifetime counts down, and it goes off when
/// something it may hurt comes within triggerRadius or, with explodeOnTimeUp, when the lifetime
/// ends. The blast damages every damageable object within blastRadius that is not on the owner's
/// side (DamageableBehavior.IsSelfFired), then the bomb disables itself, which EnergyBomb waits for;
/// a laid bomb removes its object a second later.
/// </summary>
public class BombAmmo : BaseAmmo {

	public float armDelay = 1f;
	public float triggerRadius = 5f;
	public float blastRadius = 10f;
	public bool explodeOnTimeUp;

	private float _sinceLaid;
	private bool _armed;

	/// <summary>
	/// Replaces the flight of a shot: the bomb does not move.
	/// </summary>
	public override void Update() {
		if (!_armed) {
			_sinceLaid += Time.deltaTime;
			if (_sinceLaid < armDelay) return;
			_armed = true;
		}

		lifetime -= Time.deltaTime;
		if (lifetime <= 0f) {
			TimeUp();
			return;
		}

		if (Victims(triggerRadius).Count > 0) {
			Explode(null);
		}
	}

	/// <summary>
	/// Touching an armed bomb sets it off; the return value is the damage dealt to the target.
	/// An unarmed or spent bomb does nothing.
	/// </summary>
	public override float Damage(GameObject target) {
		if (!enabled || !_armed) return 0f;
		return Explode(target);
	}

	/// <summary>
	/// With explodeOnTimeUp the bomb goes off. Otherwise it is a dud: a laid bomb is removed, and a
	/// bomb sitting on its owner only removes itself.
	/// </summary>
	protected override void TimeUp() {
		if (explodeOnTimeUp) {
			Explode(null);
		} else if (gameObject == owner) {
			Destroy(this);
		} else {
			base.TimeUp();
		}
	}

	/// <summary>
	/// Damages everything in the blast (and the touching target, if given) once, then disables the
	/// bomb and, unless it sits on its owner, removes its object a second later. Returns the damage
	/// dealt to the target.
	/// </summary>
	float Explode(GameObject target) {
		List<DamageableBehavior> victims = Victims(blastRadius);

		DamageableBehavior hit = target == null ? null : target.GetComponent<DamageableBehavior>();
		if (hit != null && !victims.Contains(hit) && hit.gameObject != gameObject && !hit.IsSelfFired(this)) {
			victims.Add(hit);
		}

		float dealt = 0f;
		foreach (DamageableBehavior victim in victims) {
			float f = victim.Damage(owner, damage);
			if (victim == hit) dealt = f;
		}

		enabled = false;
		if (gameObject != owner) Destroy(gameObject, 1f);
		return dealt;
	}

	/// <summary>
	/// The damageable objects with a collider within radius, each once, leaving out the bomb's own
	/// object and whatever IsSelfFired spares.
	/// </summary>
	List<DamageableBehavior> Victims(float radius) {
		List<DamageableBehavior> found = new List<DamageableBehavior>();
		foreach (Collider c in Physics.OverlapSphere(transform.position, radius)) {
			DamageableBehavior d = c.gameObject.GetComponent<DamageableBehavior>();
			if (d == null && c.attachedRigidbody != null) {
				d = c.attachedRigidbody.gameObject.GetComponent<DamageableBehavior>();
			}
			if (d == null || d.gameObject == gameObject || found.Contains(d) || d.IsSelfFired(this)) continue;
			found.Add(d);
		}
		return found;
	}

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, blastRadius);
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, triggerRadius);
	}
}
