using UnityEngine;
using System.Collections.Generic;
using Velrano;

/*
 * BaseEnemyBehavior defines speed interfaces (MinSpeed/MaxSpeed) and describes an object that has enemy-like properties (can be grappled)
 */

[RequireComponent(typeof(DamageableBehavior))]
[AddComponentMenu("Enemies/Base Enemy Behavior")]
public class BaseEnemyBehavior : MonoBehaviour {
    // I require DamageableBehavior because I need to track aggression. :(
    
    public bool useDifficultyCurves = true;
    
    public bool cleanedUpByWave = true;

    public float minSpeed;
    public float maxSpeed;

    //Tugging
    public bool isTuggable;

    //Aggro
    public bool trackAggression;
    public bool debug;
    public Dictionary<GameObject, float> aggro = new Dictionary<GameObject, float>();
    public List<string> aggroDebug = new List<string>(); // Need this bc Dictionary can't be serializd and it cans how w/ Inspector

    private DamageableBehavior _damageableRef;


	// Use this for initialization
	public virtual void Start () {
        _damageableRef = gameObject.GetComponent<DamageableBehavior>();
        if(trackAggression) {
            _damageableRef.damageHandler += TrackAggression;
        }

        // Every stat is scaled by the difficulty curves evaluated at the current level's
        // LevelFloat.
        if(useDifficultyCurves) {
            GameController gc = GameController.Instance;
            float curveEvaluateMark;

            curveEvaluateMark = GameController.LevelFloat();

            this.AdjustSpeed(GameController.moveSpeed.Evaluate(curveEvaluateMark));
            this.AdjustHealth(GameController.healthValue.Evaluate(curveEvaluateMark));
            this.AdjustShields(GameController.shieldCapacity.Evaluate(curveEvaluateMark));
            this.AdjustShieldsRegen(GameController.shieldRecovery.Evaluate(curveEvaluateMark));
            this.AdjustCollisionDamage(GameController.collisionDamage.Evaluate(curveEvaluateMark));
            this.AdjustWeaponDamage(GameController.weaponDamage.Evaluate(curveEvaluateMark));
            this.AdjustArmor(GameController.armorRating.Evaluate(curveEvaluateMark));
        }

        // Shields are checked after scaling, so a curve that zeros them also skips the shield
        // effect.
        if(_damageableRef.shields > 0) {
            GameObject sclone = (GameObject)Instantiate(Resources.Load("Prefabs/ShieldEffect") as GameObject);
            sclone.transform.parent = this.transform;
            sclone.transform.localPosition = Vector3.zero;
            // DamageableBehavior looked up its effect in its own Start, so it has to look again
            // after the clone is added.
            _damageableRef.FindShieldEffect();
        }
	}
	
	// Update is called once per frame
	public virtual void Update () {
        if(debug) {
            aggroDebug.Clear();
            foreach(GameObject go in aggro.Keys) {
                aggroDebug.Add(string.Format("{0}: {1}", go.name, aggro[go]));
            }
        }
	}

    /// <summary>
    /// Adds up the post-armour damage from each attacker.
    /// </summary>
    public virtual void TrackAggression(GameObject attacker, float damage) {
        if(trackAggression) {
            if(aggro.ContainsKey(attacker)) {
                aggro[attacker] += damage;
            } else {
                aggro[attacker] = damage;
            }
        }
    }

    /// <summary>
    /// Returns null when nobody has dealt positive damage. When two attackers tie, the first one
    /// counted wins.
    /// </summary>
    public GameObject GetHighestAggro() {
        GameObject highestAggro = null;
        float aggroValue = 0;

        foreach(GameObject go in aggro.Keys) {
            if(aggro[go] > aggroValue) {
                aggroValue = aggro[go];
                highestAggro = go;
            }
        }

        return highestAggro;
    }

    // AdjustSpeed adjusts the speed of a thing :)
    public void AdjustSpeed(float f) {
        minSpeed *= f;
        maxSpeed *= f;
    }

    // AdjustHealth adjusts the health of a thing :)
    public void AdjustHealth(float f) {
        DamageableBehavior db = gameObject.GetComponent<DamageableBehavior>();
        db.health *= f;
        // Scaling fills the object up to the new maximum.
        db.currentHealth = db.health;
    }

    // AdjustShields adjusts the shields of a thing :)
    public void AdjustShields(float f) {
        DamageableBehavior db = gameObject.GetComponent<DamageableBehavior>();
        db.shields *= f;
        db.currentShields = db.shields;
    }

    // AdjustShieldsRegen adjusts the shield regeneration of a thing :)
    public void AdjustShieldsRegen(float f) {
        DamageableBehavior db = gameObject.GetComponent<DamageableBehavior>();
        db.shieldRegenPoints *= f;
    }

    // Adjust weapon damage
    public void AdjustWeaponDamage(float f) {
        BaseGun[] guns = gameObject.GetComponentsInChildren<BaseGun>();
        foreach(BaseGun g in guns) {
            g.damageModifier *= f;
        }
    }

    // AdjustCollisionDamage adjusts the collision damage of a thing :)
    public void AdjustCollisionDamage(float f) {
        DamageableBehavior db = gameObject.GetComponent<DamageableBehavior>();
        db.collisionOffense *= f;

        // A KamikazeBehavior's damage is scaled by the same factor.
        KamikazeBehavior kb = gameObject.GetComponent<KamikazeBehavior>();
        if (kb != null) {
            kb.damage *= f;
        }
    }

    // AdjustArmor adjusts the armor of a thing :)
    public void AdjustArmor(float f) {
        DamageableBehavior db = gameObject.GetComponent<DamageableBehavior>();
        db.armor *= f;
    }

}
