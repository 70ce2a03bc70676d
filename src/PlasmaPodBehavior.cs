using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Velrano;

/// <summary>
/// Drives up to beamCount plasma beams at nearby enemies. Firing time builds toward maxDuration,
/// and going over it forces a cooldown until the meter is empty again.
/// </summary>
[AddComponentMenu("Pods/Plasma Pod")]
public class PlasmaPodBehavior : PodBehavior
{
	public int beamCount = 3;
	public float maxDuration = 10.0f;
	public float regenRate = 1.0f;
	public float damage = 1.0f;
	public float damageRate = 1.0f;
	public float damageRadius = 30.0f;
	
	public float currentDuration = 0.0f;
	public bool regenerating = false;
	
	DepletionBehavior _depletionRef;
	
	public bool isActive = false;
	public List<GameObject> targets = new List<GameObject>();
	List<VampireBehavior> _vamps = new List<VampireBehavior>();
	
	// Use this for initialization
	public override void Start()
	{
		base.Start();
		
		_depletionRef = GetComponent<DepletionBehavior>();
		
		// Beams are made once here, so later changes to beamCount add no beams.
		for( int i = 0; i < beamCount; i ++ )
		{
			GameObject beam = Instantiate(Resources.Load("Prefabs/PlasmaBeam")) as GameObject;
			beam.transform.position = transform.position;
			beam.transform.parent = transform;
			VampireBehavior instance = beam.GetComponent<VampireBehavior>();
			instance.drainRadius = damageRadius;
			instance.healthDrain = damage;
			instance.shieldDrain = 0.0f;
			instance.drainRate = damageRate;
			instance.target = null;
			instance.defaultToPlayer = false;
			_vamps.Add(instance);
		}
		
		StartCoroutine( AcquireTargets() );
	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();
		
		// increment / decrement plasma as required
		if( targets.Count > 0 && !regenerating ) // keep track of run time while we have targets
			currentDuration += Time.deltaTime;
		else if( currentDuration > 0.0f )
		{
			// Cooldown drains at regenRate per second. With maxDuration 10 and regenRate 1, a full
			// overheat takes 10 seconds to clear.
			currentDuration = Mathf.Clamp(currentDuration - Time.deltaTime * regenRate, 0.0f, maxDuration);
			// regenerating is only cleared at zero, so beams stay off for the whole recharge.
			if( currentDuration == 0 ) regenerating = false;
		}
		
		if( currentDuration > maxDuration )
		{
			regenerating = true;
			// force the beams off
			DisableTargets();
		}
		
		if( !regenerating )
			DamageTargets();
		
		if( _depletionRef != null )
			_depletionRef.inventoryCurrent = maxDuration - currentDuration;
	}
	void DamageTargets()
	{
		for( int i = 0; i < targets.Count; i ++ )
		{
			// Target i is driven by beam i. Acquisition stops at _vamps.Count, so there is always
			// a beam for each target.
			_vamps[i].target = targets[i];
		}
	}
	
	void DisableTargets()
	{
		for( int i = 0; i < targets.Count; i ++ )
		{
			_vamps[i].target = null;
		}
	}
	
	IEnumerator AcquireTargets()
	{
		while( true )
		{
			// Targets are collected first and removed afterwards, so removing them does not shift
			// the indices still being walked. Each removal frees the last beam in use, and
			// DamageTargets then reassigns beams by index on the next frame.
			List<GameObject> toDelete = new List<GameObject>();
			for( int i = 0; i < targets.Count; i ++ )
			{
				if( targets[i] == null || // target has been destroyed
				    Vector3.Distance( transform.position, targets[i].transform.position ) > damageRadius ) // target has moved out of range
				{
					toDelete.Add( targets[i] );
					_vamps[i].target = null;
				}
			}
			
			foreach( var o in toDelete )
			{
				targets.Remove( o );
				_vamps[targets.Count].target = null;
			}
			
			// New targets are only sought while in a train, not cooling down, and with a free
			// beam.
			if( isActive && !regenerating && targets.Count < beamCount )
			{
				Collider[] hits = Physics.OverlapSphere(transform.position, damageRadius);
				
				foreach( Collider hit in hits )
				{
					if( hit.gameObject.tag == "Enemy" && !targets.Contains(hit.gameObject) )
						targets.Add( hit.gameObject );
					
					if( targets.Count >= _vamps.Count ) break;
				}
			}

			yield return new WaitForSeconds(0.5f);
		}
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
		DisableTargets();
		targets.Clear();
	}
	
	public override void ManCallback( int count )
	{
	}
	public override void EjectCallback( int count )
	{
	}
	
	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, damageRadius); 
	}
}
