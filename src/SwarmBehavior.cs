using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns a flock of drones around itself and owns the list they all share.
/// </summary>
public class SwarmBehavior : MonoBehaviour {
	public GameObject prefab;
	public int droneCount = 20;
	public float spawnRadius = 20f;
	public List<GameObject> drones = new List<GameObject>();

	protected virtual void Start()
	{
		// Without a prefab nothing is created.
		if (prefab == null) {
			return;
		}

		// Clear drones list
		drones = new List<GameObject>();

		// Create drones
		GameObject newDrone;
		for (int i = 0; i < droneCount; i++)
		{
			newDrone = (GameObject)Instantiate(prefab);

			// Set references: every drone shares this one list.
			DroneBehavior d = newDrone.GetComponent<DroneBehavior>();
			if (d != null) {
				d.drones = drones;
				d.swarm = this;
			}

			// Position randomly on the horizontal plane
			Vector2 spawnPoint = new Vector2(transform.position.x, transform.position.z) + Random.insideUnitCircle * spawnRadius;
			newDrone.transform.position = new Vector3(spawnPoint.x, transform.position.y, spawnPoint.y);

			// Add to collection
			newDrone.transform.parent = transform;
			drones.Add(newDrone);
		}
	}

	protected virtual void Update()
	{
		// Destroyed drones compare equal to null; drop them from the shared list.
		drones.RemoveAll(d => d == null);
	}

	protected virtual void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, spawnRadius);
	}
}
