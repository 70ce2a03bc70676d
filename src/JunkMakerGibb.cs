/*
 * Spawns falling or drifting junk at random intervals and cleans it up. Update counts time up to a
 * random interval between the minimum and maximum spawn times. It then, with chance
 * spawnProbability, spawns a random junk prefab and places it by orientation. Each spawn's
 * JunkPieceGibb is tracked, and tracked pieces are destroyed once they report a hit or drift more
 * than 500 units away.
 */
using UnityEngine;
using System.Collections.Generic;

public class JunkMakerGibb : MonoBehaviour {
	
	public List<GameObject> junkTypes;
	
	public float minimumSpawnTime = 0.25f;
	public float maximumSpawnTime = 2f;
	
	public float spawnProbability = 0.3f;
	
	private float tick;
	private float timing;
	
	public enum Orientation {
		VERTICAL,
		HORIZONTAL,
		BOTH
	}
	
	public Orientation orientation;
	
	private List<JunkPieceGibb> references;
	
	public int numGenerated;
	public int numInList; // For debugging.
	
	// Use this for initialization
	void Start () {
		if (junkTypes == null) {
			junkTypes = new List<GameObject>();
		}
		
		if (references == null) {
			references = new List<JunkPieceGibb>();
		}
		
		// The added 0.01 keeps the interval above zero even when both spawn times are zero.
		timing = Random.Range(minimumSpawnTime, maximumSpawnTime) + 0.01f;
	}
	
	// Update is called once per frame
	void Update () {
		numInList = references.Count;
	
		tick += Time.deltaTime;
		
		if (tick > timing) {
			if (Random.Range(0f, 1f) < spawnProbability) {
				GameObject junk = (GameObject)Instantiate(junkTypes[Random.Range(0, junkTypes.Count)]);
				
				switch(orientation) {
					case Orientation.VERTICAL:
						AddVerticalJunk(junk);
						break;
					case Orientation.HORIZONTAL:
						AddHorizontalJunk(junk);
						break;
					case Orientation.BOTH:
						if (Random.Range(0, 2) > 0) {
							AddVerticalJunk(junk);
						}
						
						else {
							AddHorizontalJunk(junk);
						}
						break;
				}
			}
			
			timing = Random.Range(minimumSpawnTime, maximumSpawnTime) + 0.01f;
			tick = 0f;
		}
		
		// Cleanup of Junk.
		int i = 0;
		
		// Iterating over a copy lets the loop null out slots of references by index. The pass
		// below then removes those nulls from the back, so earlier indices stay valid.
		foreach (JunkPieceGibb g in references.ToArray()) {
			if (g != null) {
				if (g.didHitSomething) {
					// This destroys the JunkPieceGibb component after one second; the piece
					// destroys its own object when it hits something.
					Destroy(g, 1f);
					references[i] = null;
				}
				
				if (Vector3.Distance(g.gameObject.transform.position, transform.position) > 500f) {
					Destroy(g.gameObject, 1f);
					references[i] = null;
				}
			}	
			
			i++;
		}
		
		for (int j = references.Count-1; j >= 0; j--) {
			if (references[j] == null) {
				references.RemoveAt(j);
			}
		}
	}
	
	private void AddVerticalJunk(GameObject reference) {
		Vector3 localPos = transform.localPosition;
		
		// Subtracting a value between -50 and 0 raises the spawn point by up to 50 units.
		localPos.y -= Random.Range(-50, 0f);
		localPos.x += Random.Range(-100f, 100f);
		localPos.z += Random.Range(-100f, 150f);
		
		reference.transform.localPosition = localPos;
		
		references.Add(reference.GetComponent<JunkPieceGibb>());
		numGenerated ++;
		
		Vector3 randPos = new Vector3(localPos.x + Random.Range(-50f, 50f), Random.Range(-100f, -200f), localPos.z + Random.Range(-50f, 50f));
		// The velocity is a quarter of the offset to a random point with y between -200 and -100
		// and x and z within 50 of the spawn point.
		randPos = (randPos - localPos) * 0.25f;
		
		Rigidbody r = reference.GetComponent<Rigidbody>();
		r.velocity = randPos;
		
	}
	
	private void AddHorizontalJunk(GameObject reference) {
		Vector3 localPos = transform.localPosition;
		
		float distanceToPlayer = Vector3.Distance(transform.localPosition, GameController.Instance.playerReference.transform.localPosition);
		localPos.y -= Random.Range(distanceToPlayer * 0.25f, distanceToPlayer * 0.5f);
		
		if (Random.Range(0, 2) > 0) {
			localPos.x += Random.Range(-200, 150f);
		}
		
		else { 
			localPos.x += Random.Range(150f, 200f);
		}
		
		localPos.z += Random.Range(-50f, 50f);
		
		reference.transform.localPosition = localPos;
		
		references.Add(reference.GetComponent<JunkPieceGibb>());
		
		// Mirroring x sends the piece across the origin. Starting at x 180, it heads for -180 at
		// an eighth of that 360-unit offset per second, which is 45 units, with gravity off.
		Vector3 randPos = new Vector3(localPos.x * -1f, localPos.y, localPos.z + Random.Range(-25f, 25f));
		randPos = (randPos - localPos) * 0.125f;
		
		Rigidbody r = reference.GetComponent<Rigidbody>();
		r.useGravity = false;
		r.velocity = randPos;
	}
}
