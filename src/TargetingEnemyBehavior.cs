/*
 * Drives a rigidbody enemy toward a target by pushing it each frame with a force of random
 * strength. The push aims at a point that stops short of the target. Start falls back to the
 * Player-tagged object, and Update moves the enemy only when it has no RigidbodyCuller or that
 * culler reports awake. When the target is gone, a coroutine runs behind a flag and polls for a
 * new one. FixedUpdate adds a steady spin.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Enemies/Targeting")]
public class TargetingEnemyBehavior : MonoBehaviour, IEnemyMovement, ITargeting
{
	
	/// <summary>
	/// The object being pursued. Start fills it with the Player-tagged object when unset, and
	/// LookForNewTarget refills it after the object is destroyed.
	/// </summary>
	public GameObject target;
	public float visionRange = 100f;
	/// <summary>
	/// Together with maxAccuracy, bounds a random factor applied separately to the x and z of the
	/// aim offset. A value of 1 keeps that axis exact, and lower values shrink it.
	/// </summary>
	public float minAccuracy = 0.7f;
	public float maxAccuracy = 1.0f;
	public float _minForce = 50f;
	public float _maxForce = 100f;
	public float holdDistance = 30f;
	
	/// <summary>
	/// Set while LookForNewTarget runs, so that MoveTowardsTarget starts no second copy.
	/// </summary>
	private bool lookingForNewTarget;
	private Vector3 targetPos; // debug
	
	public float MinForce { get { return _minForce; } set { _minForce = value; }}
	public float MaxForce { get { return _maxForce; } set { _maxForce = value; }}
	
	// Use this for initialization
	void Start ()
	{
		if (target == null)
		{
			target = GameObject.FindWithTag("Player");
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		RigidbodyCuller rigidCuller = gameObject.GetComponent<RigidbodyCuller>(); 
		if (rigidCuller == null || rigidCuller.awake)
			MoveTowardsTarget();
	}
	
	private void MoveTowardsTarget()
	{
		if ( target == null )
		{
			if (!lookingForNewTarget)
				StartCoroutine( LookForNewTarget() );
			return;
		}
		
		float distanceToTarget = Mathf.Abs(Vector3.Distance(gameObject.transform.position, target.transform.position));
		
		// Sleeping starts only at three vision ranges. With visionRange 100, the body sleeps at
		// 300 or more and pushes begin inside 100.
		if( distanceToTarget >= (visionRange * 3) )
			gameObject.rigidbody.Sleep();
		else
			gameObject.rigidbody.WakeUp();
		
		if ( distanceToTarget <= visionRange )
		{
			// Aim point on the line to the target, holdDistance short of it. With the enemy at the
			// origin and the target at (100,0,0), a holdDistance of 30 gives (70,0,0).
			targetPos = target.transform.position - (target.transform.position - gameObject.transform.position).normalized * holdDistance;
			
			// slight randomness in aim, scaling the offset from this enemy
			targetPos = gameObject.transform.position + new Vector3(
					(targetPos.x - gameObject.transform.position.x) * Random.Range( minAccuracy, maxAccuracy ),
					targetPos.y - gameObject.transform.position.y,
					(targetPos.z - gameObject.transform.position.z) * Random.Range( minAccuracy, maxAccuracy ) );
			
			// Only the direction is kept, so the force size comes from the MinForce..MaxForce
			// roll. An enemy closer than holdDistance gets pushed back: at (80,0,0) with the
			// target at (100,0,0), it aims at (70,0,0).
			Vector3 shootDirection = (targetPos - gameObject.transform.position)
				.normalized;
			gameObject.GetComponent<Rigidbody>().AddForce(shootDirection * Random.Range(MinForce, MaxForce));
		}
		
	}
	
	/// <summary>
	/// Once a second, takes the Player if it is within visionRange. Otherwise it takes the first
	/// OverlapSphere collider that is not on this GameObject itself. It repeats until a target is
	/// found.
	/// </summary>
	private IEnumerator LookForNewTarget()
	{
		lookingForNewTarget = true;
		while ( target == null )
		{
			yield return new WaitForSeconds(1.0f);
			
			GameObject player = GameObject.FindWithTag("Player");
			
			if ( player != null && (gameObject.transform.position - player.transform.position).magnitude <= visionRange )
			{
				target = player;
			}
			else
			{
				Collider[] hits = Physics.OverlapSphere ( transform.position, visionRange );
				for (int i = 0; i < hits.Length; i++)
				{
					if (hits[i].transform.gameObject != gameObject)
					{
						target = hits[i].transform.gameObject;
						break;
					}
				}
			}
			
			// Clears the flag once a target exists, so a later loss can start a fresh search.
			lookingForNewTarget = target == null;
		}
	}
	
	
	public void SetTarget( GameObject obj )
	{
		target = obj;
	}
	
	private void FixedUpdate()
	{
		// Adds a constant spin about the world Y axis on every physics step, whatever the target
		// state.
		gameObject.rigidbody.AddTorque( 0, 10, 0 );
	}
	
	void OnDrawGizmosSelected() // debug
	{
		Gizmos.DrawWireSphere(transform.position, visionRange); // debug
		Gizmos.color = Color.red; // debug
		Gizmos.DrawWireSphere(targetPos, 1f); // debug
	}
}
