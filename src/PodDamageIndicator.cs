/*
 * Drives spark and smoke emission from amount: Start finds child particle systems named Sparks and
 * Smoke, and Update stops both when amount is 0, otherwise emits bursts scaled by amount on random
 * frames.
 */
using UnityEngine;

public class PodDamageIndicator : MonoBehaviour {

	public float amount;
	private ParticleSystem sparks;
	private ParticleSystem smoke;
	
	// Use this for initialization
	void Start () 
	{
		foreach(ParticleSystem pSys in gameObject.GetComponentsInChildren<ParticleSystem>())
		{if(pSys.gameObject.name == "Sparks")
				sparks = pSys;
			if(pSys.gameObject.name == "Smoke")
				smoke = pSys;}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(smoke == null || sparks == null) return;
		if(amount == 0F)
		{
			sparks.enableEmission = false;
			smoke.enableEmission = false;
			return;
		}
		
		// Sparks fire on about 30% of frames, e.g. amount 0.5 emits 6; smoke needs this and a
		// second 30% roll, so about 9% of frames.
		if(Random.Range(0F, 1F) > 0.3F) return;
		sparks.enableEmission = true;
		sparks.Emit((int)(12.0F * amount));
		
		if(Random.Range(0F, 1F) > 0.3F) return;
		smoke.enableEmission = true;
		smoke.Emit((int)(5.0F * amount));
	}
}
