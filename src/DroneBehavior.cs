using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A boids drone. Each frame it steers by separation, alignment and cohesion with the other drones
/// of its swarm, plus a pull back toward the swarm when it strays past boundsRadius.
/// </summary>
public class DroneBehavior : MonoBehaviour {
	// Shared by every drone of the swarm (set by the spawner)
	public List<GameObject> drones;
	public SwarmBehavior swarm;

	// Weighted values for flocking
	public float separationWeight = 1f;
	public float alignmentWeight = 1f;
	public float cohesionWeight = 1f;
	public float boundsWeight = 1f;
	public float speed = 1f;
	public float maxSpeed = 20f;

	// Neighbour radii
	public float separationRadius = 5f;
	public float neighbourRadius = 20f;
	public float boundsRadius = 50f;

	// Steering vectors, filled by CalculateVelocities
	protected Vector3 _separation;
	protected Vector3 _alignment;
	protected Vector3 _cohesion;
	protected Vector3 _bounds;

	protected virtual void Start()
	{
		// A drone placed on its own flocks with nobody until a swarm hands it a list.
		if (drones == null) {
			drones = new List<GameObject>();
		}
	}

	protected virtual void Update()
	{
		CalculateVelocities();
		Flock();
	}

	/// <summary>
	/// Adds the weighted steering to the current velocity, flattened to the horizontal plane and
	/// capped at maxSpeed.
	/// </summary>
	public virtual void Flock()
	{
		Vector3 velocity = Vector3.zero;
		velocity += _separation * separationWeight;
		velocity += _alignment * alignmentWeight;
		velocity += _cohesion * cohesionWeight;
		velocity += _bounds * boundsWeight;
		velocity *= speed;
		velocity = rigidbody.velocity + velocity;
		velocity.y = 0;
		rigidbody.velocity = Limit(velocity, maxSpeed);
	}

	protected virtual void CalculateVelocities()
	{
		_separation = Separate();
		_alignment = Align();
		_cohesion = Cohere();
		_bounds = Bound();
	}

	/// <summary>
	/// Away from drones closer than separationRadius, each push divided by its distance so the
	/// nearest push hardest, averaged over those drones.
	/// </summary>
	protected virtual Vector3 Separate()
	{
		Vector3 velocity = Vector3.zero;
		int count = 0;
		foreach (GameObject other in drones) {
			// Destroyed drones can stay in the shared list until they are removed.
			if (other == null || other == gameObject) {
				continue;
			}
			Vector3 diff = transform.position - other.transform.position;
			float distance = diff.magnitude;
			if (distance > 0 && distance < separationRadius) {
				velocity += diff.normalized / distance;
				count++;
			}
		}
		if (count > 0) {
			velocity /= count;
		}
		return velocity;
	}

	/// <summary>
	/// The direction of the average velocity of the drones within neighbourRadius.
	/// </summary>
	protected virtual Vector3 Align()
	{
		Vector3 velocity = Vector3.zero;
		foreach (GameObject other in drones) {
			if (other == null || other == gameObject || other.rigidbody == null) {
				continue;
			}
			if (Vector3.Distance(transform.position, other.transform.position) < neighbourRadius) {
				velocity += other.rigidbody.velocity;
			}
		}
		return velocity.normalized;
	}

	/// <summary>
	/// Toward the centre of the drones within neighbourRadius.
	/// </summary>
	protected virtual Vector3 Cohere()
	{
		Vector3 centre = Vector3.zero;
		int count = 0;
		foreach (GameObject other in drones) {
			if (other == null || other == gameObject) {
				continue;
			}
			if (Vector3.Distance(transform.position, other.transform.position) < neighbourRadius) {
				centre += other.transform.position;
				count++;
			}
		}
		if (count == 0) {
			return Vector3.zero;
		}
		centre /= count;
		return (centre - transform.position).normalized;
	}

	/// <summary>
	/// Toward the swarm once farther than boundsRadius from it. No swarm, no pull.
	/// </summary>
	protected virtual Vector3 Bound()
	{
		if (swarm == null) {
			return Vector3.zero;
		}
		Vector3 diff = swarm.transform.position - transform.position;
		if (diff.magnitude > boundsRadius) {
			return diff.normalized;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Caps the length of v at max, keeping its direction.
	/// </summary>
	protected static Vector3 Limit(Vector3 v, float max)
	{
		if (v.magnitude > max) {
			return v.normalized * max;
		}
		return v;
	}

	protected virtual void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, separationRadius);
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, neighbourRadius);
		if (swarm != null) {
			Gizmos.color = Color.cyan;
			Gizmos.DrawWireSphere(swarm.transform.position, boundsRadius);
		}
	}
}
