/*
 * Shooter pod with a child transform, named turretName, that the player turns by dragging from the
 * Rotate menu button, and a TurretBehavior that fires on its own only with more than one
 * astronaut. The crew callbacks are overridden without calling the base, so the shooter's gun
 * scaling does not run here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using Velrano;


[AddComponentMenu("Pods/Turret Pod")]
public class TurretPodBehavior : ShooterPodBehavior
{
	public string turretName;
	
	Transform turret;
	
	public override void Start()
	{
		base.Start();
		
		Transform[] arr = gameObject.GetComponentsInChildren<Transform>();
		
		// If several children share turretName, the last one found wins.
		foreach( var a in arr )
		{
			if( a.name == turretName )
				turret = a;
		}
		
		// The turret stays off until the pod joins a train with enough crew.
		gameObject.GetComponent<TurretBehavior>().Disable();
	}
	
	public override void UpdateMenu( PodMenu menu )
	{
		base.UpdateMenu(menu);
		
		menu.AddButton("Rotate",  delegate( GameObject context ) {
			StartCoroutine(RotateTurret());
		});
		
		menu.RedoLayout();
	}
	
	public override void ManCallback( int count )
	{
		SetAutoFiring();
	}
	public override void EjectCallback( int count )
	{
		SetAutoFiring();
	}
	
	public override void RemovedFromTrain( TrainBehavior train )
	{
		base.RemovedFromTrain(train);
		
		gameObject.GetComponent<TurretBehavior>().Disable();
	}
	
	public override void AddedToTrain( TrainBehavior train )
	{
		base.AddedToTrain(train);
		SetAutoFiring();
	}
	
	void SetAutoFiring()
	{
		// do minus 1 in base accounts for turret monster
		if( astronautCount > 1 )
			gameObject.GetComponent<TurretBehavior>().Enable();
		else
			gameObject.GetComponent<TurretBehavior>().Disable();
	}
	
	IEnumerator RotateTurret()
	{
		// Runs once a frame while the click is held. The drag's horizontal direction turns the
		// turret about one degree per frame, either way.
		while( InputController.Instance.ClickState == InputController.ClickStates.HOLD ||
			   InputController.Instance.ClickState == InputController.ClickStates.DOWN )
		{
			// Firing is blocked while dragging, so the rotation click does not shoot; it is turned
			// back on after release.
			InputController.Instance.allowFire = false;
			turret.Rotate(Vector3.up * InputController.Instance.DragVector.normalized.x);
			yield return new WaitForSeconds(0.0f);
		}
		
		InputController.Instance.allowFire = true;
	}
}
