/*
 * Turns a group of drones into a rotating polyhedron around the queen, with a core of drones
 * inside, and then makes it a damageable target. Assemble places the first drones on the shape's
 * vertices and the rest in the core, moving each drone and the queen with a coroutine. Update
 * waits until all those moves have counted in, then runs CompleteAssembly once to add rotation, a
 * collider, a rigidbody and health. After that it removes core drones as damage builds up and
 * destroys the queen at zero health.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Velrano;

public class SwarmTransformer : MonoBehaviour {

	public Velrano.Polyhedra.Shapes shape;
	public Color color;
	public Material material;
	public float edgeLength;
	public GameObject queen;
	public List<GameObject> drones;
	public float moveSpeed=1f;
	public float outerRotationSpeed = 0.5f;
	public float innerRotationSpeed = 0.7f;
	public float coreSize = 0.33f;
	public List<GameObject> coreDrones;
	public float health = 500;
	public float damageUnit;
	public int totalCoreCount;

	private float shields;
	private GameObject polyhedron, core;
	private int totalMoves = -1;
	private int moveCount = 0;
	private DamageableBehavior damageRef;
	
	public Vector3 rotationInfluence;

	void Start () {
	}
	
	void Update () {
		if (moveCount == totalMoves) {
			CompleteAssembly();
		}
		if (damageRef != null) {
			float damageTaken = (damageRef.health - damageRef.currentHealth);
			// Each damageUnit of lost health costs one core drone; e.g. health 500 with 22 core
			// drones gives about 22.7 each, so 50 damage rounds to 2 removals.
			int removeCount = (int)(Mathf.Round(damageTaken / damageUnit));
			int alreadyRemoved = totalCoreCount - coreDrones.Count;
			if (alreadyRemoved < removeCount) {
				int workingRemoved = removeCount - alreadyRemoved;
				// Destroyed drones leave the list, so alreadyRemoved counts them next frame.
				for(int i=0; i<workingRemoved && coreDrones.Count > 0; i++) {
					GameObject rem = coreDrones[0];
					coreDrones.RemoveAt(0);
					Destroy(rem);
				}
			}
			if (damageRef.currentHealth <= 0) {
				Destroy(queen);
			}
		}
	}

	public void Assemble()
	{
		polyhedron = new GameObject("Polyhedron");
		polyhedron.transform.position = transform.position;
		polyhedron.transform.parent = transform;
		PolyhedronBehavior pb = polyhedron.AddComponent<PolyhedronBehavior>();
		pb.createOnStart = false;
		pb.drawOnStart = false;
		pb.shape = shape;
		pb.lineStartColor = color;
		pb.lineEndColor = color;
		pb.lineMaterial = material;
		pb.edgeLength = edgeLength;
		pb.lineWidth = 3;
		pb.Create();

		core = new GameObject("Core");
		core.transform.position = transform.position;
		core.transform.parent = transform;

		// There is one move per drone plus one for the queen. If the drone check below fails, no
		// move starts and CompleteAssembly never runs.
		totalMoves = drones.Count + 1;
		coreDrones = new List<GameObject>();

		// At least ten drones beyond the vertex count are needed; e.g. a cube's 8 vertices need 18
		// drones. With 30 drones, 8 go on the vertices and 22 into the core.
		if (drones.Count - pb.poly.vertices.Length >= 10) {
			MoveToPoint(queen, transform.position);

			for (int i=0; i<drones.Count; i++) {
				GameObject workingDrone = drones[i];
				// Removing the drone's DroneBehavior takes it out of the flocking code before it
				// is moved into place.
				Destroy(workingDrone.GetComponent<DroneBehavior>());
				if (i < pb.poly.vertices.Length) {
					workingDrone.transform.parent = polyhedron.transform;
					MoveToPoint(workingDrone, pb.poly.vertices[i] + transform.position);
				} else {
					workingDrone.transform.parent = core.transform;
					coreDrones.Add(workingDrone);
					MoveToPoint(workingDrone, transform.position + Random.insideUnitSphere * (edgeLength * coreSize));
				}
			}
		} else {
			Debug.Log(string.Format("This transformer shape ({0}) requires at least {1} drones", shape, pb.poly.vertices.Length + 10));
		}
	}

	private void CompleteAssembly()
	{
		PolyhedronBehavior pb = polyhedron.GetComponent<PolyhedronBehavior>();
		pb.VectorDraw();
		// Resetting moveCount stops Update from running this again.
		moveCount = 0;
		RotateNamed rn1 = gameObject.AddComponent<RotateNamed>();
		rn1.namedObject = "Polyhedron";
		rn1.rotationInfluence = new Vector3(Random.value, Random.value, Random.value);
		rn1.speed = outerRotationSpeed;
        RotateNamed rn2 = gameObject.AddComponent<RotateNamed>();
		rn2.namedObject = "Core";
		// The core turns with the opposite influence from the outer shell.
		rn2.rotationInfluence = -rn1.rotationInfluence;
		rn2.speed = innerRotationSpeed;

		SphereCollider sc = gameObject.AddComponent<SphereCollider>();
		sc.radius = edgeLength / 2;
		sc.isTrigger = true;

		gameObject.AddComponent<Rigidbody>();
		gameObject.rigidbody.useGravity = false;

		damageRef = gameObject.AddComponent<DamageableBehavior>();
		damageRef.health = health;
		damageRef.currentHealth = health;
		damageRef.shields = shields;
		damageRef.currentShields = shields;

		// damageUnit is the health each core drone stands for; totalCoreCount records the starting
		// count that Update compares against.
		damageUnit = health / coreDrones.Count;
		totalCoreCount = coreDrones.Count;
	}

	private void MoveToPoint(GameObject obj, Vector3 point)
	{
		// Freeze all rigidbody constraints
		obj.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		// Frozen constraints keep physics from moving the object while the coroutine sets its
		// position directly.
		StartCoroutine(DoMoveToPoint(obj, point));
	}

	private IEnumerator<WaitForSeconds> DoMoveToPoint(GameObject obj, Vector3 point)
	{
		Vector3 diff;
		while (true) {
			diff = point - obj.transform.position;
			// Each step moves moveSpeed units about every 0.01 seconds, and the last part of the
			// way snaps onto the point; e.g. 10.5 units at speed 1 takes ten steps and then a
			// snap.
			if (diff.magnitude <= moveSpeed) {
				break;
			}
			obj.transform.position += (diff.normalized * moveSpeed);
			yield return new WaitForSeconds(0.01f);
		}
		obj.transform.position = point;
		Debug.Log("finished");
		moveCount++;
	}
}
