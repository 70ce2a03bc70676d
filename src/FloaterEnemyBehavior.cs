/*
 * Moves an enemy inside a rectangular home area on the XZ plane using random physics pushes, while
 * turning it toward an aggro target. Start fixes the home origin and first goal. Update eases the
 * facing and refreshes the target. FixedUpdate picks new goals, pushes toward the current one and
 * brakes once the body is outside the area.
 */
using UnityEngine;

[AddComponentMenu("Enemies/Floater Enemy")]
public class FloaterEnemyBehavior : BaseEnemyBehavior , IEnemyMovement {
	private Vector3 origin;
	
	public float visionRange = 100;
	public Vector2 maxRange = new Vector2 (90,150);
	public float _minForce = 50;
	public float _maxForce = 100;
	public float goalThreshold = 10f;
	public float accuracy = .5f;
	
	private Vector3 targetPosition;
	private GameObject aggroTarget;
	private Vector3 lookAt;


	
	public override void Start () {
		base.Start();
		origin = transform.position;
		// Random goal in the home rectangle; with maxRange (90,150), x lies within 45 of origin, z
		// within 75, and y is 0.
		targetPosition = new Vector3( Random.Range( origin.x - maxRange.x * .5f, origin.x + maxRange.x * .5f ), 0, Random.Range( origin.z - maxRange.y * .5f, origin.z + maxRange.y * .5f ) );
		aggroTarget = GameObject.FindWithTag("Player");
	}
	
	public override void Update () {
		base.Update();
		if( aggroTarget != null){
			// lookAt starts at zero and eases toward the target at Time.deltaTime times accuracy,
			// so the facing lags instead of snapping.
			lookAt = Vector3.Slerp(lookAt,aggroTarget.transform.position,Time.deltaTime * accuracy);
			transform.LookAt(lookAt);
		}
		
		GameObject target = GetHighestAggro();
		if( target != null){
			aggroTarget = target;
		}else if( aggroTarget == null){
			aggroTarget = GameObject.FindWithTag("Player");
		}
	}
	
	void FixedUpdate(){
		if( Vector3.Distance( transform.position, targetPosition ) <= goalThreshold * 2 ){
			// With default ranges the target must be within 90 + 75 = 165 of origin; the next goal
			// is then a random point in the box between this enemy and the target.
			if( aggroTarget != null && Vector3.Distance( origin, aggroTarget.transform.position ) <= maxRange.x + maxRange.y * .5f ){
				targetPosition = new Vector3( Random.Range( transform.position.x, aggroTarget.transform.position.x ),  0,Random.Range( transform.position.z, aggroTarget.transform.position.z ) );
			}else{
				targetPosition = new Vector3( Random.Range( origin.x - maxRange.x * .5f, origin.x + maxRange.x * .5f ), 0, Random.Range( origin.z - maxRange.y * .5f, origin.z + maxRange.y * .5f ) );
			}
		}
		
		float x = 0;
		float z = 0;

		// Each axis is pushed toward the goal with MinForce to MaxForce, or not at all when level
		// with it; after the 0.25 to 1 scaling below, the defaults give 12.5 to 100.
		if( transform.position.x < targetPosition.x){
			x = Random.Range( MinForce, MaxForce );
		}
		if( transform.position.x > targetPosition.x ){
			x = Random.Range( MinForce, MaxForce) * -1; 
		}
		
		if( transform.position.z < targetPosition.z){
			z = Random.Range( MinForce, MaxForce );
		}
		if( transform.position.z > targetPosition.z ){
			z = Random.Range( MinForce, MaxForce) * -1; 
		}
		
		gameObject.rigidbody.AddForce( new Vector3(x * Random.Range(0.25f,1),0, z * Random.Range(0.25f,1)));
		
		// Past half the range on an axis, that axis's velocity lerps toward zero each step and
		// vertical velocity is zeroed.
		if( Mathf.Abs( transform.position.x - origin.x ) >= maxRange.x * .5f ){
			gameObject.rigidbody.velocity = new Vector3( Mathf.Lerp( gameObject.rigidbody.velocity.x, 0, Time.deltaTime), 0, gameObject.rigidbody.velocity.z );
		}
		
		if( Mathf.Abs( transform.position.z - origin.z ) >= maxRange.y * .5f ){
			gameObject.rigidbody.velocity = new Vector3(  gameObject.rigidbody.velocity.x , 0 , Mathf.Lerp( gameObject.rigidbody.velocity.z, 0, Time.deltaTime ));
		}
		
	}
	
	void OnDrawGizmosSelected() {
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere ( transform.position, visionRange );
		Gizmos.color = Color.green;
		// Before Start runs, origin is still zero, so the box is drawn around the current
		// position.
		if( Vector3.Distance( origin, Vector3.zero) > 1){
			Gizmos.DrawWireCube( origin, new Vector3(maxRange.x,0,maxRange.y));
		}else{
			Gizmos.DrawWireCube( transform.position, new Vector3(maxRange.x,0,maxRange.y));
		}
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere( targetPosition , goalThreshold);
	}

	public float MinForce{
		get{
			return _minForce;
		}
		set{
			_minForce = value;
		}

	}
	
	public float MaxForce{
		get{
			return _maxForce;
		}
		set{
			_maxForce = value;
		}
	}


}
