/*
 * Ammo that, on impact, passes its damage to the target's damageable component unless the target
 * is its own owner.
 */
using UnityEngine;

public class BallisticAmmo : BaseAmmo {
    public override void Update() 
    {
		base.Update();
    }

	public override float Damage(GameObject target)
	{
		// This is zeroed before the owner check, so any impact zeroes the lifetime, a hit on the
		// owner included.
		lifetime = 0f;
		float damageApplied = 0f;
		if (target != owner) 
		{ 	// can't damage its owner, captain
			DamageableBehavior damageBehavior = target.GetComponent<DamageableBehavior>();
			if(damageBehavior != null)
			{
				damageApplied = damageBehavior.Damage(owner, damage);
			}
			return damageApplied;
		}
		return damageApplied;
	}
}
