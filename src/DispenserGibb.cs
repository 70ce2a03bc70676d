/*
 * Drops loot when activated, up to usesRemaining times. Start sizes the drop ring from a mesh on
 * this object or a child, and attaches a stopped fanfare particle effect. Each Activate call
 * dispenses, decrements the count and restarts the particles. Dispense places each of dropCount
 * drops on a circle around the object, as either a random special item or a random number of cash
 * drops.
 */
using UnityEngine;

public class DispenserGibb : MonoBehaviour, IActivatable {
	
	public int dropCount = 1;
	
	public GameObject[] specialItems;
	
	public int moneyMin;
	public float specialChance = 0.5f;
	
	public float dropForce = 1f;
	
	public int moneyMax = 10;
	
	public int usesRemaining = 1;
	
	private Mesh meshRef;
	public float meshBuffer = 10f;
	
	public float yShift;
	
	// Use this for initialization
	void Start () {
		
		MeshFilter meshFilt = gameObject.GetComponent<MeshFilter>();
		
		if (meshFilt == null) {
			meshFilt = gameObject.GetComponentInChildren<MeshFilter>();
		}
		
		if (meshFilt != null) {
			meshRef = meshFilt.mesh;
		}
		
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Particles/Fanfare_Prefab"));
		go.transform.position = transform.position;
		go.transform.parent = transform;
		_visuals = go.GetComponentsInChildren<ParticleSystem>();
		
		foreach (ParticleSystem particle in _visuals) {
			particle.Stop();
		}

	}
	
	public ParticleSystem[] _visuals;
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Activate() {
		if (usesRemaining > 0) {
			Dispense();
			usesRemaining --;
			
			foreach(ParticleSystem particle in _visuals) {
				particle.time = 0f;
				particle.Play();
			}
		}
	}
	
	public void Deactivate() {
		Debug.Log("deactivate");
		
		foreach (ParticleSystem particle in _visuals) {
		}
		
	}
	
	void Dispense() {
		
		int specialItemsLength = specialItems.Length;
		float dispenseDistance = 10f;
		
		// The drop radius is the larger of the mesh's x or z extent, scaled by the matching local
		// scale, plus meshBuffer. With no mesh it stays 10. Example: extents of 4 and 3 with an x
		// scale of 2 give 8 + 10 = 18.
		if (meshRef != null) {
			if (meshRef.bounds.extents.x > meshRef.bounds.extents.z) {
				dispenseDistance = meshRef.bounds.extents.x * transform.localScale.x;
			}
			
			else {
				dispenseDistance = meshRef.bounds.extents.z * transform.localScale.z;
			}
			
			dispenseDistance += meshBuffer;
		}
		
		gameObject.audio.Play();
		
		for (int i = 0; i < dropCount; i++) {
			
			Vector2 dispenseVector = Velrano.Helper.PointOnUnitCircle() * dispenseDistance;
			Vector3 dispenseFinal = new Vector3(dispenseVector.x, yShift, dispenseVector.y);
			
			Debug.Log(dispenseFinal);
			
			if (specialItems.Length > 0 && Random.value < specialChance) {
				GameObject spec = (GameObject)Instantiate(specialItems[Random.Range(0, specialItemsLength)], transform.position + dispenseFinal, transform.rotation);
				if (spec.rigidbody != null) {
					spec.rigidbody.velocity = new Vector3(dispenseVector.x, 0f, dispenseVector.y).normalized * dropForce;
				}
			}
			
			else {
				// Random.Range with ints excludes moneyMax and is rolled again at every loop
				// check, so the cash count varies from drop to drop.
				for (int m = 0; m < Random.Range(moneyMin, moneyMax); m++) {
				Instantiate(Resources.Load("Prefabs/DefaultCashDrop"), transform.position + dispenseFinal, transform.rotation);
				}
			}
		}
	
	}
	
}
