/*
 * On activation, sets a present DamageableBehavior's current health to -100, or otherwise destroys
 * this object outright. Deactivation does nothing.
 */
using UnityEngine;
using Velrano;

public class DetonatorGibb : MonoBehaviour, IActivatable {
	
	public void Activate()
	{
		Debug.Log("Detonating: " + gameObject.name);
		// is it a DamageableBehavior?
		DamageableBehavior db = gameObject.GetComponent<DamageableBehavior>();
		if (db != null)
			db.currentHealth = -100f;
		else 
			Destroy(gameObject);
	}

	public void Deactivate()
	{
	}
}
