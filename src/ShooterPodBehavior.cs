/*
 * Rescales each child MachineGun's shotDelay and damageModifier from the crew size. The callbacks
 * rebuild the count from before the change, so UpdateProperties can first divide out the old
 * factor and then apply the new one.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using Velrano;

[AddComponentMenu("Pods/Shooter Pod")]
public class ShooterPodBehavior : PodBehavior
{
	public int _prevAstroCount = 0;
	
	public float rofIncrease = 0.25f;
	public float damageIncrease = 0.25f;
	
	public override void ManCallback( int count )
	{
		_prevAstroCount = astronautCount - count;
		UpdateProperties();
	}
	public override void EjectCallback( int count )
	{
		_prevAstroCount = astronautCount + count;
		UpdateProperties();
	}
	
	void UpdateProperties()
	{
		foreach( var gun in GetComponentsInChildren<MachineGun>() )
		{
			// set to previous values
			if( _prevAstroCount > 0 )
			{
				// With rofIncrease 0.25, going from 2 to 3 crew divides the delay by 0.75 and then
				// multiplies it by 0.5. One astronaut gives a factor of 1.
				gun.shotDelay = gun.shotDelay / (1.0f - rofIncrease * (_prevAstroCount - 1));
				gun.damageModifier = gun.damageModifier / (1.0f + damageIncrease * (_prevAstroCount - 1));
			}
			Debug.Log( gun.shotDelay );
			// update to new values
			if( astronautCount > 0 )
			{
				gun.shotDelay = gun.shotDelay * (1.0f - rofIncrease * (astronautCount - 1));
				gun.damageModifier = gun.damageModifier * (1.0f + damageIncrease * (astronautCount - 1));
			}
		}
	}
}
