/*
 * Tracks health and shields for one object, turns trigger hits, ammo collisions and body impacts
 * into damage, and runs its death sequence. Hits arrive through OnTriggerEnter or
 * OnCollisionEnter. These skip pickups, pods in a train and the object's own shots, then either
 * let the ammo apply its damage or call Damage with a value from impact speed. Damage lets shields
 * absorb before health and raises damageHandler. Update spots health at or below zero, reports the
 * death and starts DieGracefully, which disables every collider so the death is reported once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Velrano;
using KNKVC;

[RequireComponent(typeof(ObjectDamageBehavior))]
public class DamageableBehavior : MonoBehaviour {

    public delegate void RespondToDamage(GameObject attacker, float damage);
    public event RespondToDamage damageHandler;

    public delegate void RespondToDeath();
    public event RespondToDeath deathHandler;

    public float health = 100;
    public float currentHealth {
        get { return _currentHealth; }
        // Only the upper end is clamped, so health can go below zero; Update treats any value at
        // or below zero as death.
        set { _currentHealth = value > health ? health : value; }
    }
    [HideInInspector]
    public float _currentHealth;
    public float lastHealth;


    public float shields = 100;
    public float currentShields {
        get { return _currentShields; }
        set { _currentShields = value > shields ? shields : value; }
    }
    [HideInInspector]
    public float _currentShields;
    public float lastShields;
    public float shieldRegenPoints;
    public float shieldRegenDelay;
    private bool _shieldsRegenerating;

    public float armor;

    public float collisionDamageFactor = 0.5f;
    public float collisionOffense = 1;

    public ObjectExplosionBehavior explosion;

    public int damageParticleCount = 5;
    public int deathParticleCount = 50;
    public float deathDelay = 5;

    public ObjectDamageBehavior damageEffect;
   
    private bool _isDead = false;
    public bool IsDead {
        get { return _isDead; }
        set {
            // The assignment is wrapped in will-change and did-change calls under the key
            // "IsDead", so set it through this property rather than the field.
            this.willChangeValueForKey("IsDead");
            _isDead = value;
            this.didChangeValueForKey("IsDead");
        }
    }
    

    public bool invulnerable;


    private List<Material> materials;

    public ShieldEffect _shieldEffect;


	// Use this for initialization
	void Awake () {
        // Converts the inspector value from a percentage: the default 0.5 becomes 0.005, so an
        // impact at relative speed 20 deals 0.1 before the other object's collisionOffense is
        // applied.
        collisionDamageFactor = collisionDamageFactor / 100;
        explosion = gameObject.GetComponent<ObjectExplosionBehavior>();
        if (explosion == null) {
            explosion = gameObject.AddComponent<ObjectExplosionBehavior>();
        }

        damageEffect = gameObject.GetComponent<ObjectDamageBehavior>();
        if (damageEffect == null) {
            damageEffect = gameObject.AddComponent<ObjectDamageBehavior>();
        }
    }
	
	void Start () {
		// A current value of zero at start is read as full, so an object cannot begin with empty
		// health or empty shields.
		if (currentHealth == 0) currentHealth = health;
        lastHealth = currentHealth;

        if (currentShields == 0) currentShields = shields;
        lastShields = currentShields;

        MeshRenderer[] mRends = gameObject.GetComponentsInChildren<MeshRenderer>();
        materials = new List<Material>();
        foreach (MeshRenderer mRend in mRends) {
            materials.Add(mRend.material);
        }

        FindShieldEffect();
	}
	
	void Update () {
        // Checking whether the first child collider is enabled doubles as an already-dead test,
        // since DieGracefully disables every collider.
        if (currentHealth <= 0 && gameObject.GetComponentsInChildren<Collider>()[0].enabled) { // Check if we've already died.
            GameController.Instance.OnObjectDestroyed(gameObject);
            if(deathHandler != null) {
                deathHandler();
            }
			if(gameObject.tag == "Enemy") {
				GameController.Instance.totalEnemiesKilled += 1;
			}
            StartCoroutine(DieGracefully(deathDelay));
        }

        if(lastHealth != currentHealth) lastHealth = currentHealth;
        // RegenShields sets _shieldsRegenerating before its first yield, so only one regeneration
        // loop is ever started.
        if (!_shieldsRegenerating && shieldRegenPoints > 0) StartCoroutine(RegenShields());
	}
	
    

    public float Damage(GameObject attacker, float damage) {
        // Invulnerable objects return 0 without raising damageHandler.
        if(invulnerable) return 0f;
        // Apply armor
        damage -= armor;

        // Armor is a flat reduction floored at zero: with armor 2, a hit of 10 becomes 8 and a hit
        // of 1 becomes 0.
        if(damage < 0) damage = 0;

        // Shields absorb first. For example, 8 damage against 5 shields gives a difference of -3,
        // so shields drop to 0 and health loses 3. The return value and damageHandler still report
        // the full 8.
        float difference = currentShields - damage;
        if(currentShields == 0) {
            // No Shields now.
            currentHealth -= damage;
        } else if (difference < 0) {
            // We're taking some health damage!
            currentHealth -= Mathf.Abs(difference);
            currentShields = 0;

            ShowShieldDamage();
        } else {
            // Just shields
            currentShields = difference;
            ShowShieldDamage();
        }

        if(damageHandler != null) {
            damageHandler(attacker, damage);
        }
        
        return damage;
    }

    /// <summary>
    /// Only ammo deals damage through triggers; any other trigger contact that is not a pickup is
    /// ignored.
    /// </summary>
    void OnTriggerEnter(Collider c) {
        PointDropBehavior pointDrop = c.gameObject.GetComponent<PointDropBehavior>();
        if (pointDrop != null) {
            return; // Stop, we don't care about those
        }
        RestoreDropBehavior restoreDrop = c.gameObject.GetComponent<RestoreDropBehavior>();
        if (restoreDrop != null) {
            return;
        }
        
        BaseAmmo ammo = c.gameObject.GetComponent<BaseAmmo>();
        if(!IsSelfFired(ammo)) {
			float f = 0;
            if(ammo != null) {
                Debug.Log(c.gameObject.name);
                f = ammo.Damage(gameObject);
				Color spinnerColor = Color.white;
				int numSpinners = 1;
				// Ammo that dealt damage is expired by zeroing its lifetime and gets blue
				// spinners. Random.Range with int arguments excludes the maximum, so the spinner
				// count is 1 when no damage landed and 1 or 2 when it did.
				if (f > 0) {
					ammo.lifetime = 0;
					spinnerColor = new Color(0.1f, 0.3f, 0.6f, 1.0f);
					numSpinners = 3;
				}
                damageEffect.DamageAt(c.gameObject.transform.position, f);
                damageEffect.damageSFX.PlayDamageSound(gameObject, f);
                EncircleItAnimation.Encircle(
					gameObject,
					UnityEngine.Random.Range(1, numSpinners),
					5.0f,
					30,
					spinnerColor
				);
            }
        }
        
    }

    void OnCollisionEnter(Collision c) {
        if(c.collider.isTrigger) {
            return;
        }

        PodBehavior podRef = c.gameObject.GetComponent<PodBehavior>();

        // When this object is the player and the other is a pod in a train, only a 0.25 effect and
        // sound play, and no damage is applied.
        if(gameObject == GameController.Instance.playerReference && podRef != null && podRef.inTrain) {
            damageEffect.DamageAt(c.gameObject.transform.position, 0.25f);
            damageEffect.damageSFX.PlayDamageSound(gameObject, 0.25f);
            return; // Don't interfere with pods
        }

        podRef = gameObject.GetComponent<PodBehavior>();

        // The same rule from the pod's side: a pod in a train that touches the player or another
        // pod shows the 0.25 effect without taking damage.
        if(podRef != null) {
            if(c.gameObject == GameController.Instance.playerReference || c.gameObject.GetComponent<PodBehavior>() != null) {
                if(podRef.inTrain) {
                    damageEffect.DamageAt(c.gameObject.transform.position, 0.25f);
                    damageEffect.damageSFX.PlayDamageSound(gameObject, 0.25f);
                    return; // Don't interfere with pods
                }
            }
        }
        
        // See if we're getting shot by our own train :T
        BaseAmmo ammo = c.gameObject.GetComponent<BaseAmmo>();
        if(!IsSelfFired(ammo)) {
            // We aren't our own worst enemy :D

            float f = 0;
            if(ammo != null) {
                f = ammo.Damage(gameObject);
				Color spinnerColor = Color.white;
				int numSpinners = 1;
				if (f > 0) {
					ammo.lifetime = 0;
					spinnerColor = new Color(0.1f, 0.3f, 0.6f, 1.0f);
					numSpinners = 3;
				}
                damageEffect.DamageAt(c.gameObject.transform.position, f);
                damageEffect.damageSFX.PlayDamageSound(gameObject, f);
                EncircleItAnimation.Encircle(
					gameObject,
					UnityEngine.Random.Range(1, numSpinners),
					5.0f,
					30,
					spinnerColor
				);
            } else {
                // We aren't colliding with shit, but should be taking damage from a collision
                if(c.gameObject.GetComponent<PointDropBehavior>() == null && c.gameObject.GetComponent<RestoreDropBehavior>() == null) { // Don't take damage from shit that's supposed to help us
                    
                    // Impact damage is relative speed times the scaled collisionDamageFactor,
                    // multiplied by the other object's collisionOffense when it has one. The
                    // effect and sound use this value from before armor is subtracted.
                    f = c.relativeVelocity.magnitude * collisionDamageFactor;
                    DamageableBehavior d = c.gameObject.GetComponent<DamageableBehavior>();
                    if (d != null) {
                        f *= d.collisionOffense;
                    }
                    Damage(c.gameObject, f);
                    damageEffect.DamageAt(c.gameObject.transform.position, f);
                    if (damageEffect.damageSFX != null) {
                        damageEffect.damageSFX.PlayDamageSound(gameObject, f);
                    }
                }
            } 
        }
    }

    public bool IsSelfFired(BaseAmmo ammo) {

        // A null ammo reference, or ammo without an owner, counts as not self-fired.
        if(ammo == null || ammo.owner == null) return false;
        if(ammo.owner == gameObject) {
            // We are the killer :S
            return true;
        }

        // Two parts
        // Part One: Am i attacking myself from train? Either I am fired from the train or I'm a Train
        PodBehavior ownerPod = ammo.owner.GetComponent<PodBehavior>();
        PodBehavior ownPod = this.GetComponent<PodBehavior>();

        // Shots from a pod attached to a train never hurt the Player-tagged object or any pod in
        // the same train.
        if(ownerPod != null && ownerPod.trainRef != null) {
            // Owner is a pod
            
            if (gameObject.tag == "Player") {
                // I am a Train :D
                // Prevent friendly fire. :D
                return true;
            }

            if(ownPod != null && ownPod.trainRef == ownerPod.trainRef) {
                // We are in the same train. Prevent friendly fire
                return true;
            }
        }

        return false;
    }

    IEnumerator DieGracefully(float delay) {
        IsDead = true;
        // Only objects with an explosion component get particles, sound and red spinners; objects
        // with RestoreDropBehavior still get the particles and spinners, but no sound.
        if(explosion != null) {
            explosion.hasExploded = false;

            if(gameObject.GetComponent<RestoreDropBehavior>() == null) { // Restores do not explode
                explosion.explosionSFX.PlayExplosionSound(gameObject);
            }

            explosion.ExplodeAt(gameObject.transform.position, gameObject.GetComponent<Rigidbody>().velocity, deathParticleCount);
            // The spinner argument grows with deathDelay: at the default of 5 it is drawn from 170
            // to 184, because the int range excludes its maximum.
            EncircleItAnimation.Encircle(
							gameObject,
							UnityEngine.Random.Range(3, 6),
							UnityEngine.Random.Range(0.5f, 1.5f),
							UnityEngine.Random.Range(45 + (int)(deathDelay * 25), 60 + (int)(deathDelay * 25)),
							new Color(0.75f, 0.2f, 0.1f)
						);
        }


        // Disabling every collider stops further hits and is also what Update checks to avoid
        // reporting the death twice.
        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
        foreach(Collider c in colliders) {
            c.enabled = false;
        }
        
        if(gameObject.rigidbody != null) {
            // Get Spinning!
            gameObject.rigidbody.useGravity = true;
            gameObject.rigidbody.constraints = 0;
            gameObject.rigidbody.drag = 0;
            // The upward push and the random torque both scale with mass and deathDelay: mass 1
            // and a delay of 5 give an upward force of 1250 and up to 1250 on each torque axis.
            gameObject.rigidbody.AddForce(Vector3.up * (250 * gameObject.rigidbody.mass * deathDelay));
            gameObject.rigidbody.AddTorque( // Make the falling debris feel less uniform
                new Vector3(
                    UnityEngine.Random.Range(0, 250 * gameObject.rigidbody.mass * deathDelay),
                    UnityEngine.Random.Range(0, 250 * gameObject.rigidbody.mass * deathDelay),
                    UnityEngine.Random.Range(0, 250 * gameObject.rigidbody.mass * deathDelay)
                )
            );
            
        }

        yield return new WaitForSeconds(delay);

        Destroy(gameObject);
    }

    /// <summary>
    /// Loops until the object is destroyed, adding shieldRegenPoints every shieldRegenDelay
    /// seconds; the currentShields setter caps the total at shields.
    /// </summary>
    public IEnumerator RegenShields() {
        _shieldsRegenerating = true;
        while(true) {
            currentShields += shieldRegenPoints;
            yield return new WaitForSeconds(shieldRegenDelay);
        }
    }

    public void ShowShieldDamage() {
        if (_shieldEffect != null) {
            _shieldEffect.Play();
        }
    }

    /// <summary>
    /// Can be called again after a ShieldEffect child is added, as BaseEnemyBehavior does, so
    /// ShowShieldDamage uses the new child.
    /// </summary>
    public void FindShieldEffect() {
        _shieldEffect = GetComponentInChildren<ShieldEffect>();
    }
}
