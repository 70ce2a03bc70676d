using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Velrano;


/// <summary>
/// Pulls one loose pod at a time toward itself while in a train, then inserts it into the train
/// once it is within innerRadius.
/// </summary>
[AddComponentMenu("Pods/Grappler Pod")]
public class GrapplerPodBehavior : PodBehavior
{
	public bool isActive = false;
	public float radius = 50.0f;
	public float innerRadius = 5.0f;
	public float force = 5.0f;
	public float radiusIncrease = 0.25f;
	
	public List<GameObject> pods = new List<GameObject>();
	
	List<LineRenderer> grapplers = new List<LineRenderer>();
	
	LineRenderer lr;
	TrainBehavior playerTrain;
	float _originalRadius;
	
	// Use this for initialization
	public override void Start()
	{
		base.Start();
		
		// Base radius for crew scaling, so repeated man and eject calls rescale from the same
		// value instead of compounding.
		_originalRadius = radius;
		isActive = false;
		
		StartCoroutine( SearchForPods() );
		lr = gameObject.GetComponent<LineRenderer>();
		playerTrain = GameObject.FindWithTag("Player").GetComponent<PlayerController>().trainRef;
	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();
		if( isActive )
			Grapple();
	}
	
	public override void AddedToTrain( TrainBehavior train )
	{
		base.AddedToTrain(train);
		
		isActive = true;
	}
	
	public override void RemovedFromTrain( TrainBehavior train )
	{
		base.RemovedFromTrain(train);
		isActive = false;
		pods.Clear();
	}
	
	public override void ManCallback( int count )
	{
		UpdateRadius();
	}
	public override void EjectCallback( int count )
	{
		UpdateRadius();
	}
	
	void UpdateRadius()
	{
		// With two astronauts: 50 * (1 + 0.25 * 2) = 75.
		radius = _originalRadius * (1.0f + radiusIncrease * astronautCount);	
	}
	
	void Grapple()
	{
		GameObject grapplerInstance = null;
		
		for( int i = 0; i < pods.Count; i ++ )
		{
			// Beams are created on demand, one per tracked pod, and reused afterwards.
			if( i >= grapplers.Count ) // no corresponding grapple object;
			{
				grapplerInstance = Instantiate( Resources.Load("Prefabs/GrapplingBeam_Prefab" ) ) as GameObject;
				grapplerInstance.transform.parent = gameObject.transform;
				grapplers.Add( grapplerInstance.GetComponent<LineRenderer>() );
			}
			else
				grapplerInstance = grapplers[i].gameObject;
			
			GameObject pod = pods[i];
			AudioSource src = grapplerInstance.GetComponent<AudioSource>();
			
			if( pod != null )
			{
				float distance = Vector3.Distance( transform.position, pod.transform.position );
				
				if( distance <= radius )
				{
	       			if( distance <= innerRadius )
					{
						// drop the pod into the train near this one
						int index = playerTrain.pods.IndexOf( gameObject );
						// The pod goes in at this pod's own index in the train.
						playerTrain.InsertIntoTrain( pod.gameObject, index );
						src.Stop();
						pods.Remove( pod );
						grapplers[i].SetVertexCount(0);
					}
					else
					{
						// let's grapple the pod bby!
						if( !src.isPlaying )
							src.Play();
						
						// remove it from the pedestal if it's sitting on one.
						PodBehavior p = pod.GetComponent<PodBehavior>();
						
						// Pedestal pods are kinematic, so they must come off the pedestal before
						// the velocity below has any effect.
						if( p.onPedestal )
							p.RemoveFromPedestal();
						
						Vector3 relativePos = (transform.position - pod.transform.position).normalized;
						// Velocity is replaced, not added, so the pod moves toward this one at
						// exactly force units per second.
						pod.rigidbody.velocity = relativePos * force;
						
						// draw the line renderer
						LineRenderer l = grapplers[i];
						l.SetVertexCount(2);
						l.SetPosition( 0, transform.position );
						l.SetPosition( 1, pod.transform.position );
					}
				}
				else
				{
					// pod went out of range
					src.Stop();
					pods.Remove(pod);
				}
			}

			else
			{ // pod no longer exists
				if( src.isPlaying )
					src.Stop();
				pods.Remove(pod);
			}
		}
		
		// Beams beyond the current pod count are hidden so that lines left over from an earlier
		// frame are not drawn.
		for( int i = pods.Count; i < grapplers.Count; i ++ )
		{
			grapplers[i].SetVertexCount(0);
		}
	}
	
	// should run through all surrounding pod objects if we don't have any pods
	// at the moment, this is the one that will take a hit most likely
	IEnumerator SearchForPods()
	{
		while( true )
		{
			// A search only runs when nothing is being pulled, and the break below keeps at most
			// one pod per search.
			if( isActive && pods.Count < 1 )
			{
				Collider[] hits = Physics.OverlapSphere(transform.position, radius);
				
				List<GameObject> drops = new List<GameObject>();
				foreach( Collider hit in hits )
				{
					PodBehavior pb = hit.transform.gameObject.GetComponent<PodBehavior>();

					if( pb != this && // don't add this pod
					    pb != null && // don't add non-pods
					    pb.trainRef != playerTrain && // don't add pods that are already in the train
						!pods.Contains(pb.gameObject)) // ignore duplicates
					{
						drops.Add(hit.transform.gameObject);
					}
					if( drops.Count == 1 ) break;
				}
				
				pods = drops;
			}
			
			// The sphere scan runs every half second, not every frame.
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	/// <summary>
	/// Green is the grab range and yellow is the insertion range.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, radius); 
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, innerRadius);
	}
	
}
