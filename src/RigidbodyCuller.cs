/*
 * Every few seconds, puts the attached Rigidbody to sleep when GameController reports it farther
 * away than twice range, and wakes it otherwise.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Physics/Culler")]
[RequireComponent (typeof(Rigidbody))]
public class RigidbodyCuller : MonoBehaviour {
	public float range = 200;
	public bool awake = true;
	
	// Use this for initialization
	void Start () {
		StartCoroutine("Cull");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	IEnumerator Cull(){
		while(true){
			yield return new WaitForSeconds(Random.Range(1.0f, 2.0f));				
			// With range 200 the threshold is 400.
			if(GameController.Instance.Distance(transform.position) > range*2f){
				awake = false;
				gameObject.rigidbody.Sleep();
			}
			else{
				awake = true;
				gameObject.rigidbody.WakeUp();
			}			
			// Together with the wait before the check, checks fall 2 to 4 seconds apart, and the
			// random length spreads separate cullers over different frames.
			yield return new WaitForSeconds(Random.Range(1.0f, 2.0f));	
		}
		
	}
}
