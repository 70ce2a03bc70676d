using UnityEngine;

/// <summary>
/// A gun. Each Fire spawns one shot of its ammo prefab at the gun, turned like the gun so it flies
/// along the gun's forward. The shot belongs to the pod that mounted the gun, or else to the ship
/// carrying it, and its damage is scaled by damageModifier.
/// </summary>
public class BaseGun : MonoBehaviour {

	/// <summary>
	/// The shot prefab (a BaseAmmo); weapon upgrades swap it.
	/// </summary>
	public GameObject ammo;
	public float damageModifier = 1f;
	/// <summary>
	/// Added to the gun's position when a weapon pod mounts it on a ship.
	/// </summary>
	public Vector3 parentingOffset;
	/// <summary>
	/// The pod that mounted this gun (WeaponPodBehavior); when set it owns the shots.
	/// </summary>
	public GameObject pod;

	private WeaponSFXPool _sfx;

	public virtual void Fire() {
		if (ammo == null) return;

		GameObject shot = (GameObject)Instantiate(ammo, transform.position, transform.rotation);
		BaseAmmo shotAmmo = shot.GetComponent<BaseAmmo>();
		if (shotAmmo != null) {
			shotAmmo.owner = pod != null ? pod : FiringShip();
			shotAmmo.damage *= damageModifier;
		}

		WeaponSFXPool sfx = FindSFX();
		if (sfx != null) {
			sfx.PlayFireSound(gameObject);
		}
	}

	/// <summary>
	/// The nearest object up from the gun that can be hit (a DamageableBehavior) or moves (a
	/// Rigidbody): the ship, pod or enemy carrying it. Without one, the top of the hierarchy.
	/// </summary>
	GameObject FiringShip() {
		Transform t = transform;
		while (true) {
			if (t.GetComponent<DamageableBehavior>() != null || t.rigidbody != null || t.parent == null) {
				return t.gameObject;
			}
			t = t.parent;
		}
	}

	/// <summary>
	/// The weapon sound pools sit in the scene as "WeaponSFXPools", beside "ObjectDamageSFXPools"
	/// and "ObjectExplosionSFXPools" under "SFXPools". Looked up on the first shot that needs them.
	/// </summary>
	WeaponSFXPool FindSFX() {
		if (_sfx == null) {
			GameObject pools = GameObject.Find("WeaponSFXPools");
			if (pools != null) {
				_sfx = pools.GetComponent<WeaponSFXPool>();
			}
		}
		return _sfx;
	}
}
