/*
 * Heals the DamageableBehavior on the train's parent object while this pod is in a train.
 * AddedToTrain finds that target and starts RegenHealth, which adds regenPoints every regenDelay
 * seconds until RemovedFromTrain clears isActive. The "Field" child's renderer is shown while that
 * loop runs. Manning or ejecting rescales regenPoints from the crew size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using Velrano;


[AddComponentMenu("Pods/Health Regen Pod")]
public class HealthRegenPodBehavior : PodBehavior
{
	public bool isActive = false;
	/// <summary>
	/// Set for the life of RegenHealth, so that adding the pod to a train again before an old loop
	/// has ended does not start a second, stacking loop.
	/// </summary>
	public bool coroutineRunning = false;
	
	public float regenPoints = 1.0f;
	public float regenDelay = 1.0f;
	public float regenIncrease = 0.25f;
	
	public DamageableBehavior regenTarget;
	float _originalRegenPoints;
	
	// Use this for initialization
	public override void Start()
	{
		base.Start();
		// Stored before any crew scaling, so every rescale starts from the inspector value instead
		// of compounding.
		_originalRegenPoints = regenPoints;
	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();
	}
	
	IEnumerator RegenHealth()
	{
		coroutineRunning = true;
		ToggleEffect(true);
		// isActive is only checked after each wait, so the loop can run up to regenDelay seconds
		// after the pod is removed.
		while( isActive )
		{
			regenTarget.currentHealth += regenPoints;
			yield return new WaitForSeconds( regenDelay );
		}
		ToggleEffect(false);
		coroutineRunning = false;
	}
	
	void ToggleEffect( bool state )
	{
		Transform pulse = transform.Find("Field");
		if( pulse != null )
		{
			MeshRenderer mr = pulse.gameObject.GetComponent<MeshRenderer>();
			mr.enabled = state;
		}
	}
	
	public override void ManCallback( int count )
	{
		UpdateRegenRate();
	}
	public override void EjectCallback( int count )
	{
		UpdateRegenRate();
	}
	
	void UpdateRegenRate()
	{
		// For example, base 1.0 with regenIncrease 0.25 and 2 astronauts gives 1.0 * (1 + 0.5) =
		// 1.5 points per tick.
		regenPoints = _originalRegenPoints * (1.0f + regenIncrease * astronautCount);
	}
	
	public override void AddedToTrain( TrainBehavior train )
	{
		base.AddedToTrain(train);
		
		isActive = true;
		
		regenTarget = train.transform.parent.gameObject.GetComponent<DamageableBehavior>();
		// parent should be the player, and the player should have this component
		if( regenTarget != null && !coroutineRunning )
		{
			StartCoroutine( RegenHealth() );
		}
	}
	
	public override void RemovedFromTrain( TrainBehavior train )
	{
		base.RemovedFromTrain(train);
		
		isActive = false;
	}
}
