/*
 * Replaces the object with a puff: DoPoof spawns decay particles five units above it and hides
 * every mesh renderer beneath it.
 */
using UnityEngine;

public class Poof : MonoBehaviour 
{
	void Start () 
	{
		
	}

	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void DoPoof()
	{
		GameObject prefab = (GameObject)Resources.Load("Prefabs/DecayParticles_Prefab");
		GameObject particles = (GameObject)GameObject.Instantiate(prefab, transform.position+Vector3.up*5, Quaternion.identity);
		float size = gameObject.GetComponentInChildren<MeshRenderer>().bounds.size.z;
		// Start size is random between the renderer's z depth and that depth times 5 to 10; e.g.
		// depth 2 gives 2 up to at most 20.
		particles.GetComponentInChildren<ParticleSystem>().startSize = Random.Range(size, size*Random.Range(5F, 10F));
		particles.GetComponentInChildren<ParticleSystem>().enableEmission = true;
		// Int Random.Range excludes 30, so 15 to 29 particles.
		particles.GetComponentInChildren<ParticleSystem>().Emit(Random.Range(15, 30));
		
		foreach(MeshRenderer mr in gameObject.GetComponentsInChildren<MeshRenderer>())
			mr.enabled = false;
	}
}
