/*
 * Gathers the DamageableBehavior components in this object and its children at Start. Once any of
 * them drops below 0.1 health, each frame removes 1 health from all of them for as long as one
 * stays below that mark.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompanionDamageableBehavior : MonoBehaviour
{
	List<DamageableBehavior> companions;
	
	// Use this for initialization
	void Start ()
	{
		this.companions = new List<DamageableBehavior>(this.gameObject.GetComponentsInChildren<DamageableBehavior>());
	}
	
	// Update is called once per frame
	void Update ()
	{
		bool killAll = false;
		
		for (int i = 0; i < this.companions.Count; i++)
		{
			if (this.companions[i] != null && this.companions[i].currentHealth < 0.1f)
			{
				killAll = true;
			}
		}
		
		if (killAll)
		{
			for (int j = 0; j < this.companions.Count; j++)
			{
				this.companions[j].currentHealth -= 1;
			}
		}

	}
}
