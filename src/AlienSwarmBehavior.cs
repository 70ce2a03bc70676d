/*
 * Creates a swarm of drones around its own position and links them to a queen. Once enough drones
 * gather near the queen, it hands them to a SwarmTransformer that assembles a shape. Start fills
 * the drones list that every drone and the queen's respawns share. Update then checks each frame,
 * until isTransformed is set, whether the transform should run.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrano;

public class AlienSwarmBehavior : SwarmBehavior {
	public GameObject queen;
	public int transformCount = 30;
	public float transformRadius = 50f;
	public bool isTransformed;

	public Polyhedra.Shapes shape = Polyhedra.Shapes.Cube;
	public Color color;
	public Material material;
	public float edgeLength;
	public bool forceTransform;

	protected override void Start() 
	{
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

			// Set references
			DroneBehavior d = newDrone.GetComponent<DroneBehavior>();
			// Each drone gets the same list reference, so drones the queen adds later are seen by
			// all of them.
			d.drones = drones;
			d.swarm = this;
			if (d is AlienDroneBehavior) {
				((AlienDroneBehavior)d).queen = queen;
			}
			
			// Position randomly			
			Vector2 spawnPoint = new Vector2(transform.position.x, transform.position.z) + Random.insideUnitCircle * spawnRadius;
			// The random point lies within spawnRadius of the swarm in the XZ plane, and the drone
			// keeps the swarm's height.
			newDrone.transform.position = new Vector3(spawnPoint.x, transform.position.y, spawnPoint.y);

			// Add to collection
			newDrone.transform.parent = transform;
			drones.Add(newDrone);
		}

		// Set queen's reference
		AlienQueenBehavior queenRef = queen != null ? queen.GetComponent<AlienQueenBehavior>() : null;
		if (queenRef != null) {
			// The queen needs this reference to instantiate swarm.prefab and add respawned drones
			// to the shared list.
			queenRef.swarm = this;
		}
	}

	protected override void Update () 
	{
		if (!isTransformed && queen != null) {
			// Loop through drones, check if in range of queen
			List<GameObject> transformDrones = new List<GameObject>();
			for (int i = 0; i < drones.Count; i++) {
				if (drones[i] == null) {
					continue;
				}
				if (Vector3.Distance(queen.transform.position, drones[i].transform.position) < transformRadius) {
					transformDrones.Add(drones[i]);
				}
			}

			// If greater than enough to form a shape, proceed with the transform
			if (transformDrones.Count >= transformCount) {
				// Only drones within transformRadius of the queen are used; e.g. with
				// transformCount 30, 31 nearby drones transform and the rest keep flocking.
				// forceTransform instead passes the whole list.
				Transform(transformDrones);
				// Setting the flag makes the transform happen once; later frames skip the whole
				// check.
				isTransformed = true;
			} else if (forceTransform) {
				Transform(drones);
				isTransformed = true;
			}
		}
	}

	private void Transform(List<GameObject> transformDrones)
	{
		GameObject transformer = new GameObject("Transformer");
		transformer.transform.position = queen.transform.position;
		SwarmTransformer st = transformer.AddComponent<SwarmTransformer>();
		st.queen = queen;
		st.drones = transformDrones;
		st.shape = shape;
		st.color = color;
		st.material = material;
		st.edgeLength = edgeLength;
		st.Assemble();
	}

	protected override void OnDrawGizmosSelected()
	{
		base.OnDrawGizmosSelected();
		if (queen != null) {
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(queen.transform.position, transformRadius);
		}
	}
}
