/*
 * Link variant that sets the tail's velocity directly instead of adding force. Speed is 1 plus
 * lerped distance times forceFactor, so 2 units with forceFactor 100 gives 201.
 */
using UnityEngine;

public class VelocityTrainLink : TrainLink
{
	public override void UpdatePodDistance()
	{
		CalculateAnchor();
		// lerp the tail objects pos over the anchor point
		Vector3 lerpAnchor = Vector3.zero;
		lerpAnchor.x = Mathf.Lerp(tail.transform.position.x, anchor.x, xElasticity);
		lerpAnchor.z = Mathf.Lerp(tail.transform.position.z, anchor.z, zElasticity);
		lerpAnchor.y = Mathf.Lerp(tail.transform.position.y, anchor.y, yElasticity);
		Vector3 direction = lerpAnchor - tail.transform.position;
		tail.rigidbody.velocity = direction.normalized * (1 + direction.magnitude * forceFactor);
	}
}
