/*
 * Spawns replacement drones on a ring around the queen and keeps a fresh list of nearby enemies
 * for its drones to target. Spawn adds drones to the swarm's shared list only while respawnCount
 * is positive, which drones raise when they are destroyed; swarm must already be set by
 * AlienSwarmBehavior.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlienQueenBehavior : MonoBehaviour {

	public AlienSwarmBehavior swarm;
	public int respawnCount;
	public float spawnDelay = 2f;
	public float searchRadius = 200f;
	public List<GameObject> enemies = new List<GameObject>();

	private float _spawnCounter;
	private float _spawnRadius;

	void Start ()
	{
		// Ring radius is the larger of the collider's x and z sizes plus 3, e.g. sizes 4 by 6 give
		// 9.
		_spawnRadius = collider.bounds.size.x > collider.bounds.size.z ? collider.bounds.size.x : collider.bounds.size.z;
		_spawnRadius += 3;
	}

	void Update()
	{
		Spawn();
		Search();
	}

	public void Spawn()
	{
		if (respawnCount > 0 && _spawnCounter >= spawnDelay) {
			// Calculate spawn location
			Vector2 pointOnCircle = Velrano.Helper.PointOnUnitCircle();
			// Create a new drone
			GameObject drone = (GameObject)Instantiate(swarm.prefab);
			drone.transform.position = transform.position + new Vector3(pointOnCircle.x, 0, pointOnCircle.y) * _spawnRadius;
			// Add the drone to the swarm
			swarm.drones.Add(drone);
			
			// Set up references on the drone
			AlienDroneBehavior droneBehavior = drone.GetComponent<AlienDroneBehavior>();
			droneBehavior.drones = swarm.drones;
			droneBehavior.swarm = swarm;
			droneBehavior.queen = gameObject;

			// Reset values
			_spawnCounter = 0f;
			respawnCount--;
		} else {
			_spawnCounter+=Time.deltaTime;
		}
	}

	private void Search()
	{
		// Reset list
		enemies.Clear();
		// Find targets
		Collider[] hits = Physics.OverlapSphere(transform.position, searchRadius);
		// Only objects tagged Enemy are kept, and the list is rebuilt from scratch every frame.
		foreach (Collider c in hits) {
			if (c.gameObject.tag == "Enemy") {
				enemies.Add(c.gameObject);
			}
		}
	}
}
