/*
 * Gives an object a damage particle effect. Start picks a prefab by whether the object is tagged
 * Player, parents it to the object, sets its lifetime and emission rate from DamageableBehavior,
 * and leaves it inactive. DamageAt turns it on, moves it to the hit point and emits a burst scaled
 * by damage.
 */
using UnityEngine;

public class ObjectDamageBehavior : MonoBehaviour {

	private GameObject particleEffect;
	private ParticleSystem particleRef;
    private float damageParticleCount;

    public ObjectDamageSFXPool damageSFX;

	// Use this for initialization
	void Start () {
		if(gameObject.tag=="Player"){
			particleEffect = Instantiate(Resources.Load("Prefabs/TugDamage-ParticleEffect")) as GameObject;
			particleRef = particleEffect.GetComponent<ParticleSystem>();
			if(gameObject.GetComponent<DamageableBehavior>() != null){
				// Player particles last half of deathDelay, so a 2 second delay gives 1 second
				// particles; other objects use the full delay.
				particleRef.startLifetime = gameObject.GetComponent<DamageableBehavior>().deathDelay * 0.5f;
			}
			particleEffect.transform.parent = this.transform;
		}
		else{
			particleEffect = Instantiate(Resources.Load("Prefabs/BasicDamage-ParticleEffect")) as GameObject;
			particleRef = particleEffect.GetComponent<ParticleSystem>();
			if(gameObject.GetComponent<DamageableBehavior>() != null){
				particleRef.startLifetime = gameObject.GetComponent<DamageableBehavior>().deathDelay;
			}
			particleEffect.transform.parent = this.transform;
		}

        damageParticleCount = gameObject.GetComponent<DamageableBehavior>().damageParticleCount;

        particleRef.emissionRate = damageParticleCount;

        // The effect stays inactive until the first DamageAt call turns it on.
        particleEffect.SetActiveRecursively(false);

        // Found by object name, so an object called ObjectDamageSFXPools must exist when Start
        // runs.
        damageSFX = GameObject.Find("ObjectDamageSFXPools").GetComponent<ObjectDamageSFXPool>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public virtual void DamageAt(Vector3 pos, float damage)
	{
		if(particleEffect != null)
		{
			particleEffect.SetActiveRecursively(true);
			particleEffect.transform.position = pos;
			
            // Truncated toward zero: damage 0.5 with damageParticleCount 20 emits 10 particles, and 0.04
            // emits none.
            int count = (int)(damage * damageParticleCount);

			particleRef.Emit(count);
		}
	}
}
