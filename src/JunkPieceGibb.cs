/*
 * Marks a junk piece as hit when it strikes a collider that is not a trigger. It spawns a small
 * dust burst sized from its mesh depth and destroys itself after 0.25 to 3 seconds.
 */
using UnityEngine;

public class JunkPieceGibb : MonoBehaviour {
	
	public GameObject particles;
	public bool didHitSomething;
	
	// Use this for initialization
	void Start () {
		particles = (GameObject)Resources.Load("Prefabs/DecayParticles_Prefab");
	}
	
	// Update is called once per frame
	void Update () {
		// Cleanup
		Vector3 velocity = rigidbody.velocity;
		
		if (Vector3.Distance(Vector3.one, velocity) < 0.5f) {
			Debug.Log("Removing Errant Junk");
			Destroy(gameObject, 0.25f);
		}
	}
	
	void OnCollisionEnter(Collision c) {
		// Trigger colliders are ignored, so only solid contacts set the flag that JunkMakerGibb's
		// cleanup reads.
		if (c.collider.isTrigger) { return; }
		
		if (particles != null) {
			particles = (GameObject)Instantiate(particles);
			particles.transform.position = transform.position + Vector3.up * 3f;
			particles.GetComponentInChildren<ParticleSystem>().startSize = gameObject.GetComponentInChildren<MeshRenderer>().bounds.size.z * 3f;
			particles.GetComponentInChildren<ParticleSystem>().Emit(5);
			
			didHitSomething = true;
			Destroy(gameObject, Random.Range(0.25f, 3f));
		}
	}
}
