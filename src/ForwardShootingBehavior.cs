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
		Vector3 m = target.transform.position - transform.position;
		float a = Vector3.Angle( m, transform.forward);
		// The angle is signed by side, but only its magnitude is compared against maxAngleDiff.
		a *= TgHelper.LeftRight( transform.forward, m, transform.up);
		
		// Two rays offset by half the aperture on each side check that the path is clear across
		// the shot's width.
		Vector3 v = transform.right * (aperture / 2);
		if( Vector3.Distance( transform.position, target.transform.position ) <= range && Mathf.Abs( a ) <= maxAngleDiff){
			RaycastHit hit;
			bool obj1 = Physics.Raycast(transform.position - v, m, out hit, range );
			RaycastHit hit2;
			bool obj2 = Physics.Raycast(transform.position + v, m, out hit2, range );
			// Hits on ammo are ignored so projectiles in flight do not block firing.
			if( obj1 ){
				obj1 = hit.transform.gameObject.GetComponent<BaseAmmo>() == null;
			}
			if( obj2 ){
				obj2 = hit2.transform.gameObject.GetComponent<BaseAmmo>() == null;
			}
			
			// Fires only if each ray hits nothing, hits ammo, or hits the target itself.
			if( !obj1 || hit.transform.gameObject == target){
				if( !obj2 || hit2.transform.gameObject == target){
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
		Gizmos.DrawRay(transform.position + v, transform.forward*range);
		Gizmos.DrawRay(transform.position - v, transform.forward*range);
	}
}
