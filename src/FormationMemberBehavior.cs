/*
 * Steers one formation member toward its slot (the formation anchor plus formationVector) by
 * setting its rigidbody velocity each frame, and turns it to face its target; nothing happens
 * while it has no formation.
 */
using UnityEngine;

public class FormationMemberBehavior : BaseEnemyBehavior {

public Vector3 formationVector;
	public Vector3 leaderVector;
	public Vector3 leaderForward;
	public FormationBehavior.FormationShape formationShape;
	public GameObject target;

	public FormationBehavior formation;
	public float formationWeight = 1;
	public float leaderWeight = 1;
	public override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update () {
		KeepFormation();
	}
	public void KeepFormation(){
		if( formation == null ){
			return;
		}
		Vector3 v = rigidbody.velocity;

		// Averages the current velocity with the weighted offset to the slot; e.g. at rest 30
		// units away, (0 + 30) / 2 gives 15 before the maxSpeed limit.
		v += (formationVector + formation.transform.position - transform.position) * formationWeight;
		v/=2;
		
		v = Limit( v, maxSpeed );
		rigidbody.velocity = v;
		if( target != null){
			transform.LookAt( target.transform.position );
		}
	}
	protected virtual Vector3 Limit( Vector3 v, float max ){
		if(v.magnitude > max){
			return v.normalized * max;
		}else{
			return v;
		}
	}
	
	public void OnDestroy(){
	}

}
