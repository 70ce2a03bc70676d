/*
 * Fires every BaseGun under this object when the target is within range and within maxAngleDiff
 * degrees of forward. Two parallel rays, cast aperture apart toward the target, must each be
 * clear, hit only ammo, or hit the target itself. The target defaults to the Player-tagged object.
 */
using UnityEngine;

[AddComponentMenu("Enemies/Forward Shooting")]
public class ForwardShootingBehavior : MonoBehaviour {
	public GameObject target;
	
	public float range = 100;
	public float maxAngleDiff = 10;
	public float aperture = 3f;

	void Start () {
		if( target == null){
			target = GameObject.FindWithTag("Player");
		}
	}
	
	void Update () {
		if( target == null){
			return;
		}
		Vector3 toTarget = target.transform.position - transform.position;
		float a = Vector3.Angle( toTarget, transform.forward);
		// Only the absolute value of the angle is compared below.
		a *= TgHelper.LeftRight( transform.forward, toTarget, transform.up);
		
		Vector3 v = transform.right * (aperture / 2);
		if( Vector3.Distance( transform.position, target.transform.position ) <= range && Mathf.Abs( a ) <= maxAngleDiff){
			RaycastHit hit;
			bool leftBlocked = Physics.Raycast(transform.position - v, toTarget, out hit, range );
			RaycastHit hit2;
			bool rightBlocked = Physics.Raycast(transform.position + v, toTarget, out hit2, range );
			if( leftBlocked ){
				// Hitting ammo does not count as blocked, so passing bullets don't stop firing.
				leftBlocked = hit.transform.gameObject.GetComponent<BaseAmmo>() == null;
			}
			if( rightBlocked ){
				rightBlocked = hit2.transform.gameObject.GetComponent<BaseAmmo>() == null;
			}
			
			if( !leftBlocked || hit.transform.gameObject == target){
				if( !rightBlocked || hit2.transform.gameObject == target){
					BaseGun[] guns = gameObject.GetComponentsInChildren<BaseGun>();
					foreach( BaseGun gun in guns){
						gun.Fire();
					}
					
				}
			}

		}
		
	}
	
	void OnDrawGizmosSelected() {
		Vector3 v = transform.right * (aperture / 2);
		// The gizmo rays follow forward, not the direction to the target that the real casts use.
		Gizmos.DrawRay(transform.position + v, transform.forward*range);
		Gizmos.DrawRay(transform.position - v, transform.forward*range);
	}
}
