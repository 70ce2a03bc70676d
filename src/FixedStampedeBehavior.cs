/*
 * Once the target comes within visionRange, pushes the object along a fixed direction every frame
 * with a random force between MinForce and MaxForce, which AccelerationCurveBehavior can rescale
 * through IEnemyMovement. The trigger latches, so the push goes on even after the target leaves
 * range.
 */
using UnityEngine;
using Velrano;

[AddComponentMenu("Enemies/Fixed Stampede")]
public class FixedStampedeBehavior : MonoBehaviour, IEnemyMovement {
    public bool hasTriggered = false;
    public GameObject target;
    public float randomFactor;
    public Vector3 stampedeVector = Vector3.back;

    public float _minForce = 50;
    public float _maxForce = 100;
    public float visionRange = 30;

    public float MinForce {
        get { return _minForce; }
        set { _minForce = value;  }
    }

    public float MaxForce {
        get { return _maxForce; }
        set { _maxForce = value;  }
    }

    // Use this for initialization
	void Start () {

        stampedeVector = stampedeVector.normalized;

        // Adds random X and Z offsets between 0 and randomFactor, then renormalizes, so the spread
        // only skews toward positive X and Z.
        if(randomFactor > 0) {
            stampedeVector += new Vector3(Random.Range(0, randomFactor), 0, Random.Range(0, randomFactor));
            stampedeVector = stampedeVector.normalized;
        }

        if(target == null) {
            target = GameObject.FindWithTag("Player");
        }
	}
	
	// Update is called once per frame
	void Update () {
        Stampede();
	}

    void Stampede() {

        // Distance here is measured in full 3D, unlike BomberBehavior's horizontal check.
        if(!hasTriggered && (Vector3.Distance(transform.position, target.transform.position) <= visionRange)) {
            hasTriggered = true;
        }

        if(hasTriggered) {
            float totalForce = Random.Range(MinForce, MaxForce);
            gameObject.rigidbody.AddForce(stampedeVector * totalForce);
        }
    }

    void OnDrawGizmosSelected() {
        Gizmos.DrawWireSphere(transform.position, visionRange);
    }
}
