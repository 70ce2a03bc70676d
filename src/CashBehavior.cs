/*
 * A cash point drop picks a random target near where it starts and drifts toward it. Meanwhile its
 * target height eases to zero and its scale eases toward 1. When the player, or an object
 * IsInPlayerTrain accepts, touches it, it adds points and plays the cash pickup sound. It then
 * hides every child renderer and disables every child collider.
 */
using UnityEngine;

[AddComponentMenu("Point Drops/Cash")]
public class CashBehavior : PointDropBehavior
{
	public Vector3 offset = Vector3.zero;
	private float delta = 1.0f, distance = 25f;

	public override void Start ()
	{
		base.Start ();
		
		GenerateNewOffset ();
	}

	public void GenerateNewOffset()
	{
		// The target's x and z fall within 25 units of the current local position, and its y sits
		// 0 to 10 units above.
		offset = new Vector3(Random.Range(transform.localPosition.x - this.distance, transform.localPosition.x + this.distance), transform.localPosition.y + Random.Range(0f, 10f), Random.Range(transform.localPosition.z - this.distance, transform.localPosition.z + this.distance));
	}

	public override void Update ()
	{
		base.Update ();
		
		// The drift rate falls by 0.001 per frame from 1 to about 0.01, so the drift slows over
		// roughly 990 frames.
		if (delta > 0.01f)
		{
			delta -= 0.001f;
		}
		
		offset.y = Mathf.Lerp(offset.y, 0, Time.deltaTime * 2);
		transform.localPosition = Vector3.Lerp(transform.localPosition, offset, Time.deltaTime * delta);
		// The target scale is 1 + offset.y × 0.5; for example, a height of 10 gives a scale of 6,
		// shrinking as the height decays.
		transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * (offset.y * 0.5f + 1), Time.deltaTime);
	}

	public override void OnCollisionEnter (Collision c)
	{
		HandleHit(c.gameObject);
	}

	public override void OnTriggerEnter (Collider c)
	{
		HandleHit(c.gameObject);
	}

	private void HandleHit(GameObject g)
	{	
		if (g.tag == "Player" || IsInPlayerTrain(g))
		{
			AddPoints();

			PlayerSFX ps = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<PlayerSFX>();
			ps.playPickupSound("cash");
			
			// The object is hidden and made non-colliding rather than destroyed.
			MeshRenderer[] r = this.gameObject.GetComponentsInChildren<MeshRenderer>();
			
			foreach(MeshRenderer m in r)
			{
				m.enabled = false;
			}
			
			Collider[] colliders = this.gameObject.GetComponentsInChildren<Collider>();
			
			foreach(Collider col in colliders)
			{
				col.enabled = false;
			}
		}
	}
}
