/*
 * Turns the pulling ship's speed into an analog signal while this pod is in a train. Each frame,
 * Update sends the ship's speed times amplifier to every IAnalog behaviour on the connected
 * object, so speed 3 gives 30 with the default amplifier. Joining a train records the train's
 * parent as the ship, and leaving clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrano;

[RequireComponent(typeof(Rigidbody))]
public class TuggingAnalogSwitch : PodBehavior 
{
	public GameObject connectedObject;
	public Transform pullingShip;
	public float amplifier = 10.0f;
	
	public override void Start()
	{
	}
	
	// Update is called once per frame
	public override void Update() 
	{
		if (inTrain)
		{
			List<IAnalog> ais = Helper.GetInterfacesFromBehaviors<IAnalog>(connectedObject);
			foreach (IAnalog ia in ais)
			{
				float signal = Mathf.Abs(pullingShip.rigidbody.velocity.magnitude) * amplifier;
				ia.AnalogSignal(signal);
			}
		}
	}
	
	public override void AddedToTrain(TrainBehavior train)
	{
		pullingShip = train.transform.parent;
		inTrain = true;
	}
	
	public override void RemovedFromTrain(TrainBehavior train)
	{
		pullingShip = null;
		inTrain = false;
	}
}
