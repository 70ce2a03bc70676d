/*
 * Keeps the ShootingBehavior on this object aimed at a nearby object tagged Enemy, searching again
 * whenever the current one is destroyed or leaves visionRange. ProcessTarget passes the current
 * target to the shooter, so the shooter's target is cleared while searching.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Enemies/Helper Behavior")]
public class HelperBehavior : MonoBehaviour {
	public GameObject target;
	public bool lookingForNewTarget = false;
	public float visionRange = 100f;
	
	void Start () {
		ProcessTarget();
	}
	
	void Update () {
		if( target == null || OutOfRange() ){
			target = null;
			ProcessTarget();
			// lookingForNewTarget stops a second search coroutine from starting.
			if( !lookingForNewTarget){
				StartCoroutine( LookForNewTarget() );
	        }
			return;
		}
	}
	
	IEnumerator LookForNewTarget(){
        lookingForNewTarget = true;
        while( target == null){
			// Polls once a second and takes the first Enemy-tagged hit other than this object.
			yield return new WaitForSeconds( 1.0f );
            Collider[] hits = Physics.OverlapSphere( transform.position, visionRange );
			for( int i = 0; i < hits.Length; i++ ){

                if( hits[i].transform.gameObject != gameObject && hits[i].transform.gameObject.tag == "Enemy" ){
                    target = hits[i].transform.gameObject;
                    lookingForNewTarget = false;
                    break;
                }
            }
        }
        ProcessTarget();
    }
	
	void ProcessTarget(){
        ShootingBehavior t = gameObject.GetComponent<ShootingBehavior>();
        if( t!=null){
        	t.target = target;
        }
    }
	
	bool OutOfRange(){
		return(Vector3.Distance( transform.position, target.transform.position ) > visionRange);
	}
}
