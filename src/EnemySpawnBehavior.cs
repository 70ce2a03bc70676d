/*
 * Spawns copies of the enemy prefab at a fixed interval from a coroutine that Start launches,
 * until the inventory count reaches zero. With proximityBased set, each tick recomputes isActive
 * from the player's distance; otherwise Activate and Deactivate from outside decide. Each spawn is
 * placed at the offset, pushed, given an encircle effect and announced by the child spawn sound,
 * if one was found.
 */
using UnityEngine;
using System.Collections;

public class EnemySpawnBehavior : MonoBehaviour, IActivatable { 
	public GameObject enemy;
	/// <summary>
	/// One is taken per spawn and the coroutine ends at zero. A starting value of 0 spawns nothing,
	/// and a negative value never reaches zero, so spawning goes on.
	/// </summary>
	public int totalInventory = 10;
	public Vector3 spawnOffset;
	public float spawnEverySeconds = 5.0f;
	public float visionRange = 200.0f;
	public bool proximityBased = true;

	protected GameObject player;
	public bool isActive = false;
	private AudioUtilities au;
	private AudioSource spawnSound;

	// Use this for initialization
	public virtual void Start () {

		if (enemy == null)
		{
			Debug.Log("Cannot have an enemy spawner without an enemy assigned.");
			// Returning here skips StartCoroutine, so this spawner never spawns.
			return;
		}

		player = GameObject.FindWithTag("Player");

		// Puts a floor under the interval, so 0 or a negative inspector value still waits 0.5 s
		// per tick.
		spawnEverySeconds = Mathf.Max(0.5f, spawnEverySeconds);
		au = AudioUtilities.Instance;

		// find the spawn sound effect among the child audio sources
		AudioSource[] aSources = gameObject.GetComponentsInChildren<AudioSource>();
		// Every child source whose clip name contains "spawn" replaces the previous one, so the
		// last match wins. A source with no clip assigned is passed over.
		foreach (AudioSource a in aSources)
			if (a.clip != null && a.clip.name.IndexOf("spawn") > -1)
			{
				spawnSound = a;
				spawnSound.volume = Mathf.Clamp(a.volume * au.EnvironmentGroupVolume, 0.0f, 1.0f);
			}

		StartCoroutine ("Spawn");
	}


	public virtual IEnumerator Spawn () {

		while (totalInventory != 0)
		{
			yield return new WaitForSeconds(spawnEverySeconds);
			// When proximityBased is set, this overwrites whatever Activate or Deactivate stored,
			// on every tick. A player that can't be found leaves the spawner inactive.
			if (proximityBased) isActive = (player != null && Vector3.Distance(transform.position, player.transform.position) <= visionRange);

			if (isActive)
			{
				Vector3 pos = transform.position + spawnOffset;
				GameObject newEnemy = (GameObject)Instantiate(enemy, pos, transform.rotation);

				if (newEnemy.GetComponent<Rigidbody>() != null)
					newEnemy.GetComponent<Rigidbody>().AddForce(spawnOffset);

				EncircleItAnimation.Encircle(newEnemy, Random.Range(3,6), Random.Range(5.0f,10.0f), Random.Range(20,30), new Color(0.25f, 1, 1, 0.5f));
				
				newEnemy.transform.rotation = Quaternion.identity;

				if (spawnSound != null)
					spawnSound.Play();

				--totalInventory;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {}
		

	void OnDrawGizmosSelected()
	{
		Gizmos.color = new Color(1.0f, 0.75f, 0.0f, 1.0f);
		Gizmos.DrawSphere(transform.position + spawnOffset, 2.9f);

		Gizmos.color = Color.black;
		Gizmos.DrawWireSphere(transform.position + spawnOffset, 3f);

		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(transform.position, visionRange);
	}

	public void Activate()
	{
		isActive = true;
	}
	
	public void Deactivate()
	{
		isActive = false;
	}
}
