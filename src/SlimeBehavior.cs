/*
 * Scatters particles within radius when Simulate is called: it logs how many colliders overlap the
 * sphere, emits 50 more particles than last counted, reads them back, moves each by up to radius
 * on every axis and writes them back.
 */
using UnityEngine;

[AddComponentMenu("Gibbs/Slime")]
public class SlimeBehavior : MonoBehaviour 
{

	public float radius;
	public bool overtime;
	public float growthRate;
	public ParticleSystem particleSource;
	private int particleCount;
	
	// Use this for initialization
	void Start () 
	{
		
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void Simulate()
	{
		if(particleSource == null)
			particleSource = gameObject.GetComponentInChildren<ParticleSystem>();
		
		CaptureZone();
		// particleCount starts at 0, so the first call emits 50.
		particleSource.Emit(particleCount+50);
		
		ParticleSystem.Particle[] ps = new ParticleSystem.Particle[particleCount+50];
		// GetParticles returns how many particles fit in the array; only that many are written
		// back by SetParticles.
		particleCount = particleSource.GetParticles(ps);
		
		for(int i = 0; i < ps.Length; i++)
		{
			ps[i].position = new Vector3(Random.Range(ps[i].position.x-radius, ps[i].position.x+radius), Random.Range(ps[i].position.y-radius, ps[i].position.y+radius), Random.Range(ps[i].position.z-radius, ps[i].position.z+radius));
		}
		
		particleSource.SetParticles(ps, particleCount);
		
		Debug.Log("Has "+ps.Length+" Particles");
	}
	
	void CaptureZone()
	{
		Collider[] overlapQ = Physics.OverlapSphere(transform.position, radius);
		Debug.Log(overlapQ.Length);
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
