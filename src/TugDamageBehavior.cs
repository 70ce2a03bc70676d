/*
 * Shows tug damage with one particle emitter parented to the tug, whose particle lifetime matches
 * the DamageableBehavior death delay when one is present.
 */
using UnityEngine;

public class TugDamageBehavior : ObjectDamageBehavior
{
	private GameObject particleEffect;
	private ParticleSystem particleRef;
		
	void Start () {
		particleEffect = GameObject.Instantiate(Resources.Load("Prefabs/TugDamage-ParticleEffect")) as GameObject;
		particleRef = particleEffect.GetComponent<ParticleSystem>();
		
		if (this.gameObject.GetComponent<DamageableBehavior>() != null){
			particleRef.startLifetime = this.gameObject.GetComponent<DamageableBehavior>().deathDelay;
		}
		
		particleEffect.transform.parent = this.transform;
	}
	
	void Update () {
	}
	
	public override void DamageAt (Vector3 pos, float damage)
	{
		particleEffect.transform.position = pos;
		// Burst size scales with damage: 0.257 emits 25 particles after truncation.
		particleRef.Emit((int)(damage*100));
	}
}
