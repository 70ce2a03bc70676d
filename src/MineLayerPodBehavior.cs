/*
 * Speeds up the child MachineGuns once more than one astronaut mans the pod, and undoes this when
 * the crew drops to one or fewer; rofApplied keeps the change from being applied twice.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using Velrano;


[AddComponentMenu("Pods/Mine Layer Pod")]
public class MineLayerPodBehavior : PodBehavior
{
	bool rofApplied = false;
	public float rofIncrease = 0.25f;
	
	public override void ManCallback( int count )
	{
		UpdateROF();
	}
	public override void EjectCallback( int count )
	{
		UpdateROF();
	}
	
	void UpdateROF()
	{
		if( astronautCount > 1 )
		{
			if( rofApplied ) return;
			MachineGun[] arr = GetComponentsInChildren<MachineGun>();
			foreach( var a in arr )
			{
				// shorter delay means faster ROF
				a.shotDelay = a.shotDelay - a.shotDelay * rofIncrease;
			}
			rofApplied = true;
		}
		else if( rofApplied )
		{
			MachineGun[] arr = GetComponentsInChildren<MachineGun>();
			foreach( var a in arr )
			{
				// restore the original delay
				a.shotDelay = a.shotDelay / (1.0f - rofIncrease);
			}
			rofApplied = false;
		}
	}
}
