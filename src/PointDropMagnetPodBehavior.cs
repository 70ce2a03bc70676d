/*
 * Pulls nearby cash drops toward the pod while it is in a train. Once a second,
 * SearchForPointDrops replaces pointDrops with every collider in radius that has a
 * PointDropBehavior. Each frame, MagneticPull moves those drops toward the pod and fades the pod's
 * audio by how many there are. Crew size widens the radius.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using Velrano;


[AddComponentMenu("Pods/Point Drop Magnet Pod")]
public class PointDropMagnetPodBehavior : PodBehavior
{
	public bool isActive = false;
	public float radius = 30.0f;
	public float force = 2.0f;
	public float radiusIncrease = 0.25f;
	
	float _originalRadius;
	
	public List<GameObject> pointDrops = new List<GameObject>();
	/// <summary>
	/// Smoothed volume, kept between frames so the sound eases in instead of jumping.
	/// </summary>
	float avol;
	
	// Use this for initialization
	public override void Start()
	{
		base.Start();
		_originalRadius = radius;
		StartCoroutine( SearchForPointDrops() );
	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();
		if( isActive )
			MagneticPull();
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
		pointDrops.Clear();
		// MagneticPull stops running once the pod is out of a train, so the sound is silenced
		// here.
		this.audio.volume = 0.0f;
	}
	
	void MagneticPull()
	{
		foreach( var drop in pointDrops )
		{
			if( drop != null )
			{
				Vector3 displacement = transform.position - drop.transform.position;
				// The step grows as the drop gets closer and is capped at the remaining distance,
				// so it never overshoots. With radius 30 and force 2, a drop 20 away moves 3
				// units; one 1 away would move 60, which is capped to 1.
				float mag = Mathf.Clamp( radius / Mathf.Abs( displacement.magnitude ) * force, 0.0f, displacement.magnitude );
				drop.transform.position += displacement.normalized * mag;
				
				CashBehavior c = drop.GetComponent<CashBehavior>();
				if( c != null ) c.GenerateNewOffset();
			}
		}
		
		// adjust audio
		float fac = 0.05f;
		if( pointDrops.Count != 0 )
		{
			// Moves 5% of the way toward count * 0.0025 each frame; with 4 drops, the target is
			// 0.01.
			avol += fac * (pointDrops.Count * 0.0025f - avol);
			AudioUtilities.Instance.pp(avol);
			this.audio.pitch = 2.0f;
			this.audio.volume = avol;
		}
		else
		{
			this.audio.volume = 0.0f;
		}
	}
	
	IEnumerator SearchForPointDrops()
	{
		while( true )
		{
			if( isActive )
			{
				Collider[] hits = Physics.OverlapSphere(transform.position, radius);
				
				List<GameObject> drops = new List<GameObject>();
				foreach( Collider hit in hits )
				{
					PointDropBehavior pd = hit.transform.gameObject.GetComponent<PointDropBehavior>();
					
					if( pd != null )
					{
						drops.Add( hit.transform.gameObject );
					}
				}
				
				pointDrops = drops;
			}
			
			yield return new WaitForSeconds(1.0f);
		}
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
		// For example, 30 + 30 * 0.25 * 2 astronauts gives a radius of 45.
		radius = _originalRadius + _originalRadius * radiusIncrease * astronautCount;
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(transform.position, radius); 
	}
}
