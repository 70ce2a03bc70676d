/*
 * Adds a fading push away from the last thing the drone collided with, on top of the base flocking
 * velocity.
 */
using UnityEngine;

public class SmartDroneBehavior : DroneBehavior {
	public Vector3 collisionVector = Vector3.zero;
	public float collisionWeight = 1f;
	public int collisionMemory = 3;
	
	private float decayDelta;
	private int currentMemory;

	private void OnCollisionEnter (Collision c)
	{
		collisionVector = (transform.position - c.transform.position).normalized;
		currentMemory = collisionMemory;
		decayDelta = 1f / collisionMemory;
	}

	public override void Flock() 
	{
		base.Flock();
		if (currentMemory > 0) {
			// The scale drops by decayDelta each call: with collisionMemory 3 it is 1, 2/3, then
			// 1/3, after which the vector is cleared.
			rigidbody.velocity += collisionVector * collisionWeight * (currentMemory * decayDelta);
			currentMemory--;
		} else {
			collisionVector = Vector3.zero;
		}
	}
}
