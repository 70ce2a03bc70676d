using UnityEngine;

[RequireComponent (typeof (DamageableBehavior))]

public class LootBehavior : MonoBehaviour {

	public GameObject[] specialItems;
	public int maxSpecials;

	public int dropCount = 1;
	public float specialChance = 0.5f;
	public float dropForce = 1.0f;
	public int moneyMin;
	public int moneyMax = 10;

	private DamageableBehavior damageRef;

	public Mesh meshRef;

	// Use this for initialization
	void Start () {

		damageRef = gameObject.GetComponent<DamageableBehavior>();
		damageRef.deathHandler += DropLoot;

		//just take first mesh found
		MeshFilter mesh = gameObject.GetComponent<MeshFilter>();
		if(mesh == null){
			mesh = gameObject.GetComponentInChildren<MeshFilter>();
		}
		if(mesh != null){
			meshRef = mesh.mesh;
		}
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Called by the damage component's death event; scatters dropCount drops within the mesh's
	/// larger horizontal extent, or 10 units with no mesh.
	/// </summary>
	void DropLoot(){

		int specialItemCount = specialItems.Length;

		//try to make the radius within a bounding sphere
		float dropRadius = 10;
		if(meshRef != null){
			dropRadius = (meshRef.bounds.extents.x > meshRef.bounds.extents.z ? meshRef.bounds.extents.x : meshRef.bounds.extents.z);
		}

		int specialsDropped = 0;

		bool allowSpecials = specialItemCount > 0;

		for(int i = 0; i < dropCount; i ++){

			Vector3 rPos = Random.insideUnitSphere * dropRadius;
			// y is cleared, so drops sit at the object's own height once added to its position.
			rPos.y = 0;

			//for every drop we might reselect a special, up to maximum
			//then next drop, if maxSpecials was reached, decision is spent, stop trying for specials until next destroyed enemy

			if(allowSpecials && Random.value < specialChance ){

					GameObject s = (GameObject)GameObject.Instantiate(specialItems[Random.Range(0, specialItemCount)], transform.position + rPos, transform.rotation);

					//a bit of a hack or them to fall back to earth or whatever
					if(s.rigidbody != null){
						s.rigidbody.velocity = rPos.normalized * dropForce;
					}

					specialsDropped ++;

					// Once maxSpecials specials have dropped, the rest are cash; maxSpecials of
					// zero or less means no limit.
					if(maxSpecials > 0 && specialsDropped == maxSpecials){
						allowSpecials = false;
					}

				} else {
					// Range is re-rolled on each loop test and its upper bound is exclusive, so
					// the pile size is not one fixed pick from moneyMin to moneyMax-1.
					for(int i2 = 0 ; i2 < Random.Range(moneyMin, moneyMax); i2 ++){
						GameObject c = (GameObject)Resources.Load("Prefabs/DefaultCashDrop");
						
						GameObject.Instantiate(c, transform.position + rPos, transform.rotation);
					}
				}

		}

	}

}
