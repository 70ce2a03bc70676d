/*
 * Builds a chain of joints behind a head object and each frame drags them along so every joint
 * stays segmentLength from the one before, drawing the chain with a LineRenderer. When the head or
 * any joint dies, the chain goes loose under physics, the head's enemy components are removed and
 * this component destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class IKTentacle : MonoBehaviour {

	public GameObject head;
	public GameObject tail;
	
	public GameObject jointPrefab;
	public LineRenderer line;
	public int jointCount = 8;
	public float segmentLength = 10;
	
	public Vector3 spawnDirection = new Vector3(1,0,0);
	public List<GameObject> joints = new List<GameObject>();
	
	public float spawnRadius = 20;
	
	public float spawnFactor = 5;
	private bool connected = true;
	
	void Start () {
		line = GetComponent<LineRenderer>();
		Setup();
	}
	
	// Update is called once per frame
	void Update () {
		if( connected ){
			Draw ();
		}
	}
	
	void Setup(){
		DamageableBehavior d = head.GetComponent<DamageableBehavior>();
		if( d != null){
			d.deathHandler += JointDeathHandler;
		}
		// The head is joint 0, so the line has jointCount + 1 vertices.
		joints.Add(head);
		for(int i = 0; i < jointCount; i++ ){
			// Joints start on a circle of spawnRadius, stepping PI / spawnFactor radians; with
			// spawnFactor 5 that is 36 degrees, so 8 joints span 252 degrees.
			float angle = i * Mathf.PI / spawnFactor;
			GameObject g = (GameObject) Instantiate( jointPrefab);
			g.transform.parent = gameObject.transform;
			g.name = "joint-" + i;
			g.transform.localPosition = new Vector3( Mathf.Cos( angle) * spawnRadius, 0, Mathf.Sin( angle ) * spawnRadius);
			joints.Add( g );
			d = g.GetComponent<DamageableBehavior>();
			if( d != null){
				d.deathHandler += JointDeathHandler;
			}
		}
		
		
	}
	void Draw(){
		if( head != null){
			line.SetVertexCount(0);
			line.SetVertexCount( joints.Count );
			line.SetPosition( 0, head.transform.position );
			for( int i = 0; i < joints.Count-1; i++ ){
				Vector3 pos;
				//Make the joint orientation aim to always face it's parent
				float dx =  joints[i].transform.position.x - joints[i+1].transform.position.x;       
				float dz =  joints[i].transform.position.z - joints[i+1].transform.position.z;       
				float angle =  Mathf.Atan2 (dz, dx);
				// Places the next joint segmentLength from this one, on the ground plane, along
				// the line to its old position; e.g. joint at (0,0,0), next at (3,0,4), length 10
				// gives (6,0,8).
				pos = new Vector3( joints[i].transform.position.x - Mathf.Cos( angle ) * segmentLength, 0, joints[i].transform.position.z - Mathf.Sin( angle) * segmentLength );
				joints[i+1].transform.position = pos;
				line.SetPosition( i+1, pos);
			}
		}
	}
	
	void JointDeathHandler(){
		Disconnect();
	}
	
	void Disconnect(){
		// connected makes the teardown run once even if several joints die.
		if( connected ){
			connected = false;
			line.SetVertexCount(0);
			for(int i = 0; i < joints.Count; i++){
				if( joints[i] != null){
					joints[i].rigidbody.isKinematic = false;
				}
			}
			if( head != null){
				BaseEnemyBehavior b = head.GetComponent<BaseEnemyBehavior>();
				if( b){
					Destroy( b );
				}
				VampireBehavior v = head.GetComponentInChildren<VampireBehavior>();
				if( v){
					if( v != null){
						v.Shutdown();
					}
					Destroy(v);
				}
				
				PodBehavior p = head.GetComponent<PodBehavior>();
				if( p != null){
					p.PutOnPedestal();
				}
			}
			Destroy( this );
		}
	}
}
