/*
 * Builds a segmented tentacle: a chain of kinematic body segments and a physics-driven head, drawn
 * together by a LineRenderer cable. Start creates the pieces and subscribes to each segment's
 * death. Update eases each segment toward evenly spaced points between the base and the head and
 * rewrites the cable. FixedUpdate pushes the head with random impulses toward a point on the way
 * to the Player. Losing the head or a segment calls Disconnect, which frees the pieces and
 * destroys this object. The isDead flag makes that happen once only.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Enemies/Tentacle Enemy")]
public class TentacleEnemyBehavior : MonoBehaviour
{
	/// <summary>
	/// The float representing the max length the tentacle will extend. 
	/// </summary>
	public float maxExtendedLength = 20f;
	/// <summary>
	/// The number of segments. Cannot be changed at runtime.
	/// </summary>
	public int numberOfSegments = 5;
	/// <summary>
	/// Used only to draw a gizmo sphere in this class.
	/// </summary>
	public float visionRange = 100f;
	/// <summary>
	/// Together with maxForce, bounds the random push on each axis of the head, which is then
	/// scaled again by 0.25 to 0.95.
	/// </summary>
	public float minForce = 50f;
	public float maxForce = 100f;
	/// <summary>
	/// Pool of segment prefabs, from which each segment picks at random. Each prefab needs a
	/// DamageableBehavior, because Start subscribes to its deathHandler.
	/// </summary>
	public List<GameObject> bodySegmentPrototypes;
	public GameObject headSegment;
	/// <summary>
	/// Offset from this object where the head is placed in Start.
	/// </summary>
	public Vector3 headStartPosition;
	/// <summary>
	/// Set by Disconnect so the release runs once. After it is set, MoveTowardsTarget stops placing
	/// segments.
	/// </summary>
	public bool isDead = false;
	
	/// <summary>
	/// Player-tagged object found in Start. FixedUpdate places dPoint on the line toward it.
	/// </summary>
	private GameObject aggro;
	private List<GameObject> segments;
	private GameObject head;
	private LineRenderer cable;
	private Vector3 target;
	/// <summary>
	/// Point the head is pushed toward. It is recomputed in every FixedUpdate where aggro exists.
	/// </summary>
	private Vector3 dPoint;
	
	// Use this for initialization
	void Start ()
	{
		if (bodySegmentPrototypes == null)
			bodySegmentPrototypes = new List<GameObject>();
		
		if (bodySegmentPrototypes.Count == 0)
		{
			Debug.LogWarning("Cannot have a tentacle enemy without segments defined.");
			return;
		}
		
		aggro = GameObject.FindWithTag("Player");
		segments = new List<GameObject>();
		for (int i = 0; i < numberOfSegments; i++)
		{
			// Integer Random.Range excludes the upper bound, so any index from 0 to Count-1 can be
			// picked.
			GameObject segment = (GameObject)Instantiate( bodySegmentPrototypes[UnityEngine.Random.Range(0, bodySegmentPrototypes.Count)], transform.position, Quaternion.identity );
			segment.transform.parent = transform;
			// Segments stay kinematic while attached so that Update can place them directly.
			// Disconnect turns their physics back on.
			if (segment.GetComponent<Rigidbody>() != null)
				segment.rigidbody.isKinematic = true;
			DamageableBehavior dmg = segment.GetComponent<DamageableBehavior>();
			// The death of any segment releases the whole tentacle.
			dmg.deathHandler += Disconnect;
			segments.Add( segment );
		}
		
		head = (GameObject)Instantiate( headSegment, transform.position, Quaternion.identity );
		head.transform.parent = transform;
		head.transform.position = transform.position + headStartPosition;
		
		// debug
		head.GetComponentInChildren<MeshRenderer>().material.color = Color.green;
		if (head.GetComponent<JellyfishEnemyBehavior>() != null)
			head.GetComponent<JellyfishEnemyBehavior>().isMemberOfComposite = true; // don't let him bust a move
		
		cable = gameObject.AddComponent<LineRenderer>();
		// Two vertices per segment plus one for the head. For example, 5 segments give 11
		// vertices, which matches the positions written in MoveTowardsTarget.
		cable.SetVertexCount( numberOfSegments * 2 + 1 );
		cable.SetWidth( 3f, 3f );
		cable.material = (Material)Resources.Load( "Materials/MechanicalTentacleLine", typeof(Material) );
	}
	
	void Awake()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		MoveTowardsTarget();
	}
	
	private void MoveTowardsTarget()
	{
		// Start returns early without prototypes and leaves segments and head unset. This guard
		// keeps Update from touching them.
		if (bodySegmentPrototypes.Count == 0)
		{
			Debug.LogWarning("Tentacle requires prototypes for body segments.");
			return;
		}
		
		// The head must carry a DamageableBehavior. Its death, like its destruction, releases the
		// tentacle.
		if (head == null || head.GetComponent<DamageableBehavior>().IsDead)
		{
			Disconnect();
			return;
		}
		
		if (isDead) return;
		
		float length = 0;
		int count = 0;
		
		for (int i = 0; i < numberOfSegments; i++)
		{
			GameObject segment = segments[i];
			if (segment == null)
			{
				Disconnect();
				return;
			}
			// Fraction along the line from base to head. With 5 segments these are 0, 0.2, 0.4,
			// 0.6 and 0.8, and the head sits at 1.
			float nPos = i * 1f / (numberOfSegments * 1f);
			
			Vector3 target = Vector3.Lerp ( transform.position, head.transform.position, nPos );
			
			// Segments further out follow faster, with a blend rate of deltaTime × 1.5(i+1): 1.5
			// for the first segment, 7.5 for the fifth.
			segment.transform.position = Vector3.Slerp( segment.transform.position, target, Time.deltaTime * ((i+1) * 1.5f) );
			segment.transform.LookAt( i == 0 ? head.transform.position : segments[i-1].transform.position );
			Vector3 lastTarget = i == 0 ? transform.position : segment.transform.position;
			// Each segment adds two cable points. The first is its own position (the base for
			// segment 0), and the second is the midpoint toward the next segment or the head.
			// Their summed distance feeds the texture tiling.
			Vector3 nextTarget = i < numberOfSegments-1 ? Vector3.Slerp ( segment.transform.position, segments[i+1].transform.position, 0.5f ) :
				Vector3.Slerp( segment.transform.position, head.transform.position, 0.5f );
			length += Vector3.Distance( lastTarget, nextTarget );
			cable.SetPosition( count++, lastTarget );
			cable.SetPosition( count++, nextTarget );
		}
		
		cable.SetPosition( count++, head.transform.position );
		// Shorter cables repeat the texture more: a maxExtendedLength of 20 over a length of 10
		// gives a scale of 2.
		cable.material.mainTextureScale = new Vector2( maxExtendedLength / length, 1f );
		
	}
	
	private void FixedUpdate()
	{
		if ( head == null )
		{
			// no head, no tentacle
			Disconnect();
			return;
		}
		
		// random thrust impulse
		float forceX = 0;
		float forceZ = 0;
		
		// Each axis is pushed toward dPoint with a random magnitude. An exactly equal coordinate
		// leaves that axis at zero.
		if (head.transform.position.x < dPoint.x)
		{
			forceX = UnityEngine.Random.Range( minForce, maxForce );
		}
		if (head.transform.position.x > dPoint.x)
		{
			forceX = UnityEngine.Random.Range( minForce, maxForce ) * -1f;
		}
		
		if (head.transform.position.z < dPoint.z)
		{
			forceZ = UnityEngine.Random.Range( minForce, maxForce );
		}
		if (head.transform.position.z > dPoint.z)
		{
			forceZ = UnityEngine.Random.Range( minForce, maxForce ) * -1f;
		}
		
		head.rigidbody.AddForce( new Vector3( forceX * UnityEngine.Random.Range(0.25f, 0.95f), 0, forceZ * UnityEngine.Random.Range(0.25f, 0.95f) ) );
		
		// limit extension
		float distanceToTarget = Mathf.Abs(Vector3.Distance(head.transform.position, transform.position));
		// Beyond maxExtendedLength, the head's velocity is blended toward zero by deltaTime each
		// step rather than cut off at once.
		if ( distanceToTarget >= maxExtendedLength )
		{
			head.rigidbody.velocity = Vector3.Lerp( head.rigidbody.velocity, Vector3.zero, Time.deltaTime );
		}
		
		if (aggro == null) return;
		
		// Steps along the line to aggro with t = i/maxExtendedLength and stops once past
		// maxExtendedLength. With a length of 20 and aggro 100 away, step 5 reaches 25 and breaks,
		// so dPoint is 25 out. With aggro 10 away, it ends at 9.5.
		for (int i = 0; i < maxExtendedLength; i++)
		{
			dPoint = Vector3.Lerp( transform.position, aggro.transform.position, i/maxExtendedLength );
			if (Vector3.Distance( transform.position, dPoint ) > maxExtendedLength)
			{
				break;
			}
		}
	}
	
	/// <summary>
	/// Disconnect and release the tentacle from the boss.
	/// </summary>
	private void Disconnect()
	{
		if (!isDead)
		{
			// Loose segments are unparented and get physics and colliders back. Each also gets a
			// random horizontal nudge of up to 5 per axis.
			for (int i = 0; i < numberOfSegments; i++)
			{
				if (segments[i] != null)
				{
					segments[i].transform.parent = null;
					if (segments[i].GetComponent<Rigidbody>() != null)
					{
						segments[i].rigidbody.isKinematic = false;
						
						// enable colliders (layermask filter should take care of weapons if on "Unkillables" layer)
						segments[i].GetComponent<Collider>().enabled = true;
						segments[i].rigidbody.AddForce( new Vector3(UnityEngine.Random.Range(-1f, 1f)*5f, 0, UnityEngine.Random.Range( -1f, 1f )*5) );
					}
				}
			}
			
			if (head != null)
			{
				head.transform.parent = null;
				// A VampireBehavior on the head has its beam cleared through Shutdown before the
				// component is removed.
				VampireBehavior v = head.GetComponent<VampireBehavior>();
				if (v != null)
					v.Shutdown();
				Destroy( v );
			}
			isDead = true;
			
			// The unparented segments and head outlive this object.
			Destroy( gameObject );
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawSphere( transform.position, 3 );
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere( transform.position, 3 );
		
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere( transform.position, maxExtendedLength );
		
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere( transform.position, visionRange );
		
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere( transform.position + headStartPosition, 3 );
		
		if (aggro != null)
		{
			Gizmos.color = Color.black; // debug
			Gizmos.DrawLine( transform.position, aggro.transform.position );
			Gizmos.DrawCube( dPoint, new Vector3(1,1,1) * 5f );
		}
	}
}
