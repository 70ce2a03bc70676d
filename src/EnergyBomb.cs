using UnityEngine;

public class EnergyBomb : MonoBehaviour {
	
	private ParticleSystem ps;
	
	// Use this for initialization
	void Start () {
		ps = gameObject.GetComponentInChildren<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		// Once the BombAmmo is disabled, 100 particles burst out on every frame.
		if (ps == null) { return; }
		if (gameObject.GetComponent<BombAmmo>() == null) { return; }
		
		if (!gameObject.GetComponent<BombAmmo>().enabled) {
			ps.enableEmission = true;
			ps.Emit(100);
		}
	}
	
	void OnCollisionEnter(Collision c) {
		
	}
}
