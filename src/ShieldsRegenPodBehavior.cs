using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using Velrano;


/// <summary>
/// Adds crew-scaled shield regen to the ship towing the train.
/// </summary>
[AddComponentMenu("Pods/Shields Regen Pod")]
public class ShieldsRegenPodBehavior : PodBehavior
{
	public float regenPoints = 1.0f;
	public float regenIncrease = 0.25f;
	
	public DamageableBehavior regenTarget;
	
	float _regenAdded;
	float _originalRegenPoints;
	
	// Use this for initialization
	public override void Start()
	{
		base.Start();
		_originalRegenPoints = regenPoints;
	}
	
	// Update is called once per frame
	public override void Update()
	{
		base.Update();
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
		// With the default 1.0 and two astronauts this becomes 1.5, and SetShields swaps the old
		// 1.0 for it.
		regenPoints = _originalRegenPoints * (1.0f + regenIncrease * astronautCount);
		SetShields();
	}
	
	public override void AddedToTrain( TrainBehavior train )
	{
		base.AddedToTrain(train);
		
		regenTarget = train.transform.parent.gameObject.GetComponent<DamageableBehavior>();
		SetShields();
	}
	
	public override void RemovedFromTrain( TrainBehavior train )
	{
		base.RemovedFromTrain(train);
		// Takes off what this pod added, which regenPoints no longer equals once an upgrade has
		// changed it; then resets so that a later SetShields does not subtract it again.
		regenTarget.shieldRegenPoints -= _regenAdded;
		_regenAdded = 0;
	}
	
	void SetShields()
	{
		// remove any shield regen this pod was buffing
		regenTarget.shieldRegenPoints -= _regenAdded;
		// set it to the new amount
		regenTarget.shieldRegenPoints += regenPoints;
		// The contribution is recorded so the next rescale removes exactly what this pod added,
		// instead of stacking.
		_regenAdded = regenPoints;
		
		// The target's shield regen delay is kept at no less than 0.1.
		if( regenTarget.shieldRegenDelay < 0.1f ) regenTarget.shieldRegenDelay = 0.1f;
	}
}
