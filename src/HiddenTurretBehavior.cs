/*
 * Extends the turret so it plays its open animation when the target comes within visionRadius and
 * closes it when the target leaves.
 */
using UnityEngine;
using Velrano;
public class HiddenTurretBehavior : TurretBehavior {
	public Vector3 openedRotation;
	
	private bool _open;
	private TurretCAnimation _animation;
	// Use this for initialization
	public override void Start () {
		base.Start();
		_animation = GetComponent<TurretCAnimation>();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
		
		if( target != null){
			float dist = Vector3.Distance( transform.position, target.transform.position);
			if( dist <= visionRadius){
				Open();
			}else{
				Close ();
			}
		
		}
	
	}
	
	public void Open(){
		// _open makes Open and Close trigger the animation only on a change of state, not every
		// frame.
		if( !_open){
			_animation.Open();
			_open = true;
		}
	}
	public void Close(){
		Debug.Log("close");
		if( _open){
			_animation.Close();

			_open = false;
		}
	}
	
	public void OnDrawGizmosSelected(){
		
		if( _geometry != null){
			Vector3 v = _geometry.forward;
			Gizmos.color = Color.blue;
			Gizmos.DrawLine( transform.position, transform.position + v * 10);
		}
	}
}
