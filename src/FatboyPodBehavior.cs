/*
 * A pod that turns into a bomb from its menu. Start switches off its strobe and face-camera
 * components and hides strobeObjects, UpdateMenu adds an "Arm" button, and Arm attaches a BombAmmo
 * configured from this pod's fields and switches those effects back on.
 */
using UnityEngine;

[AddComponentMenu("Pods/Fatboy")]
public class FatboyPodBehavior : PodBehavior {
	
	public StrobingColor[] _strobes;
	public FaceCamera[] _faces;
	public GameObject[] strobeObjects;
	
	public float damage = 100;
	public float blastRadius = 20;
	public float triggerRadius = 10;
	public float armDelay = 3;
	
	public override void Start() {
		base.Start();
		
		// Only components on this object are collected, not those on children.
		_strobes = gameObject.GetComponents< StrobingColor >();
		_faces = gameObject.GetComponents< FaceCamera >();
		
		foreach(StrobingColor sc in _strobes) {
			sc.enabled = false;
		}
		
		foreach(FaceCamera fc in _faces) {
			fc.enabled = false;
		}
		
		foreach(GameObject go in strobeObjects) {
			go.SetActiveRecursively(false);
		}
	}
	
	public override void UpdateMenu ( PodMenu menu ) {
		base.UpdateMenu(menu);
		// The handler removes its own button after arming, so the menu offers arming once.
		menu.AddButton("Arm", delegate(GameObject context) {
			Arm (); //Just go ahead and arm
			menu.RemoveButton("Arm");
		});
		// AddButton leaves the new button without a destination; RedoLayout assigns circle slots
		// to every button.
		menu.RedoLayout ();
	}
	
	public void Arm() {	
		BombAmmo bomb = gameObject.AddComponent< BombAmmo >();
		bomb.damage = damage;
		bomb.armDelay = armDelay;
		bomb.blastRadius = blastRadius;
		bomb.triggerRadius = triggerRadius;
		bomb.owner = gameObject;
		bomb.explodeOnTimeUp = true;
		
		foreach(GameObject go in strobeObjects) {
			go.SetActiveRecursively(true);
		}
		
		foreach(FaceCamera fc in _faces) {
			fc.enabled = true;
		}
		
		foreach (StrobingColor sc in _strobes) {
			sc.enabled = true;
		}
	}
	
	/// <summary>
	/// In the editor, the red sphere marks blastRadius and the yellow one triggerRadius.
	/// </summary>
	void OnDrawGizmosSelected() {
		 
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, blastRadius);
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, triggerRadius);
		
	}
	
}
