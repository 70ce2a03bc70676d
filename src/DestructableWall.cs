/*
 * Drives a wall that breaks apart as it takes damage. Start finds the named chunk group and
 * remainder child, collects the chunks that have a MeshRenderer, and sorts the child audio sources
 * by clip name. Each frame, Update compares the fraction of health left with the fraction of
 * chunks still in place and sends enough chunks flying to match. At zero health it spawns dust and
 * turns the box collider into a trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestructableWall : MonoBehaviour, IActivatable {
	public string transformGroupName;
	public string remainderGroupName;
	public float health;
	public float currentHealth;
	
	private List<Transform> chunks;
	private List<Vector3> destinations;
	public int chunksInMotion;
	
	private Transform group;
	private Transform remainder;
	public AudioSource wallDemo;
	public AudioSource[] axleScrapeSounds;
	private int axleScrapeSoundCounter;
	
	// Use this for initialization
	void Start () {
		if (transformGroupName == string.Empty || remainderGroupName == string.Empty) { Debug.LogError("You need a transform set buddy."); return; }
		
		foreach (Transform t in gameObject.GetComponentsInChildren<Transform>()) {
			
			// Get the group and the chunks
			if (t.gameObject.name == transformGroupName) {
				group = t;
				chunks = new List<Transform>();
				foreach (Transform child in t.gameObject.GetComponentsInChildren<Transform>()) {
					if (child.gameObject.GetComponent<MeshRenderer>() != null) {
						chunks.Add(child);
					}
				}
			}
			
			if (t.gameObject.name == remainderGroupName) {
				remainder = t;
			}
			
		}
	
		destinations = new List<Vector3>();
		for (int i = 0; i < chunks.Count; i++) {
			// A zero destination marks a chunk still in place, and Update moves only chunks whose
			// destination has been set.
			destinations.Add(Vector3.zero);
		}
		
		currentHealth = health;
		chunksInMotion = chunks.Count;
		
		// Holds up to ten scrape sources. The counter then becomes the length of axleScrapeSounds.
		AudioSource[] scrapeArray = new AudioSource[10];
		axleScrapeSoundCounter = 0;
		
		foreach (AudioSource audio in gameObject.GetComponentsInChildren<AudioSource>()) {
			
			if (audio.clip.name.IndexOf("wallDemo") > -1) {
				wallDemo = audio;
				wallDemo.volume = Mathf.Clamp(audio.volume * AudioUtilities.Instance.EnvironmentGroupVolume, 0f, 1f);
			}
			
			if (audio.clip.name.IndexOf("axleScrape") > -1) {
				scrapeArray[axleScrapeSoundCounter] = audio;
				axleScrapeSoundCounter ++;
			}
			
		}
		
		axleScrapeSounds = new AudioSource[axleScrapeSoundCounter];
		
		for (int i = 0; i < axleScrapeSounds.Length; i++) {
			axleScrapeSounds[i] = scrapeArray[i];
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if (currentHealth < 0f) { currentHealth = 0f; }
		
		for (int i = 0; i < chunks.Count; i++) {
			Vector3 destination = destinations[i];
			
			if (destination != Vector3.zero) {
				chunks[i].position = Vector3.Lerp(chunks[i].position, destination, Time.deltaTime * 0.125f);
				chunks[i].Rotate(destination * Time.deltaTime);
			}	
		}
		
		float hpRep = currentHealth / health;
		float chunkRep = (float)chunksInMotion / chunks.Count;
		
		if (hpRep < chunkRep) {
					
			// chunksInMotion counts chunks not yet released, and chunks are released from the end
			// of the list backward. Example: with 20 chunks all in place and health falling to 70
			// percent, (1 - 0.7) * 20 = 6 chunks get destinations, and chunksInMotion drops to 14.
			for (int i = (int)((chunkRep - hpRep) * chunks.Count); i > 0; i--) {
				// The target is the wall's position plus the chunk's world position, plus a random
				// spread of up to 300 on x and y and 100 to 300 on z.
				destinations[chunksInMotion-1] = transform.position + chunks[chunksInMotion-1].position + new Vector3(Random.Range(-300f, 300f), Random.Range(-300f, 300f), Random.Range(100f, 300f));
				chunksInMotion --;
			}
			
				AudioUtilities.Instance.pp("here in hpRep < chunkRep");
				
			AudioSource aS = wallDemo;
			if (!aS.isPlaying) {
				AudioUtilities.Instance.pp("here");
				aS.pitch = Random.Range(0.75f, 1.25f);
				aS.volume = Random.Range(0.75f, 1.25f);
				aS.Play();
			}
		}
		
		if (hpRep == 0f) {
			// isTrigger is set just below, so the dust burst happens only on the first frame
			// health reads zero.
			if (!gameObject.GetComponent<BoxCollider>().isTrigger) {
				GameObject prefab = (GameObject)Resources.Load("Prefabs/DecayParticles_Prefab");
				GameObject dust = (GameObject)Instantiate(prefab, transform.position + Vector3.up * 5f, Quaternion.identity);
				
				float containerScale = remainder.gameObject.GetComponentInChildren<MeshRenderer>().bounds.size.z;
				
				dust.GetComponentInChildren<ParticleSystem>().startSize = Random.Range(containerScale, containerScale*Random.Range(5f, 10f));
				dust.GetComponentInChildren<ParticleSystem>().enableEmission = true;
				dust.GetComponentInChildren<ParticleSystem>().Emit(Random.Range(15, 30));
			}
			
			gameObject.GetComponent<BoxCollider>().isTrigger = true;
			
		}
	}
	
	void OnCollisionEnter(Collision c) {
		if (c.gameObject.GetComponent<BaseAmmo>() != null) {
			TrainMarker tm = c.gameObject.GetComponent<BaseAmmo>().owner.GetComponent<TrainMarker>();
			
			// Damage counts only for ammo owned by the Player-tagged object, or by an owner whose
			// TrainMarker points at a Player-tagged ship.
			if (c.gameObject.GetComponent<BaseAmmo>().owner.tag == "Player" || (tm != null && tm.ship.tag == "Player")) {
				currentHealth -= c.gameObject.GetComponent<BaseAmmo>().damage;
			}
		}
	}
	
	public void Activate() {
		if (currentHealth > 0f) { currentHealth = 0f; }
	}
	
	public void Deactivate() {
		
	}
	
	public void PlayAxleScrape() {
		// If every scrape source is already playing, no other scrape starts.
		if (System.Array.TrueForAll(axleScrapeSounds, a => a.isPlaying)) { return; }
		AudioSource audio = axleScrapeSounds[Random.Range(0, axleScrapeSounds.Length)];
		// The check above ensures at least one source is free, so this random retry will reach
		// one.
		while (audio.isPlaying) {
			audio = axleScrapeSounds[Random.Range(0, axleScrapeSounds.Length)];
		}
		audio.pitch = Random.Range(0.8f, 1.2f);
		audio.Play();
	}
	
}
