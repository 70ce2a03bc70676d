/*
 * Charges once at a target when it comes within visionRange; the target is the Player-tagged
 * object unless one is assigned. It then keeps pushing along that fixed vector every frame and
 * explodes on any collision. The charge can be snapped to one world axis, and its strength is
 * drawn between MinForce and MaxForce.
 */
using UnityEngine;
using Velrano;

[AddComponentMenu("Enemies/Stampede")]
public class StampedeEnemyBehavior : MonoBehaviour, IEnemyMovement {

	public GameObject target;
	public bool hasMoved;
	public float visionRange = 30f;
	public float _minForce = 50f;
	public float _maxForce = 100f;

    public Vector3 moveVector = Vector3.zero;

	public enum AxisLock
	{
		Vertical,
		Horizontal,
		Free,
	}

	public AxisLock LockedAxis = AxisLock.Free;

	void Start()
	{
		if (target == null) {
			target = GameObject.FindWithTag("Player");
		}

		// Add behavior onto itself for explosion on collision calculations
		gameObject.AddComponent<ObjectExplosionBehavior>();
	}

	void OnCollisionEnter (Collision c)
	{
		gameObject.GetComponent<ObjectExplosionBehavior>().ExplodeAt (transform.position, rigidbody.velocity, 20);
	}

	void Update()
	{
		StampedeTarget ();
	}

	private void StampedeTarget()
	{
		if (!hasMoved && 
			Mathf.Abs(Vector3.Distance(gameObject.transform.position, target.transform.position)) <= visionRange) {

			Vector3 direction = (target.transform.position - transform.position).normalized;
			Vector3 force = Vector3.zero;
			switch (LockedAxis) {
				case AxisLock.Horizontal:
					// Horizontal lock keeps only the sign of the x offset; e.g. a direction of
					// (-0.3, 0, 0.9) gives Vector3.left, and an x of exactly zero also gives left.
					if (direction.x > 0f) {
						force = Vector3.right;
					} else {
						force = Vector3.left;
					}
					break;
				case AxisLock.Vertical:
					// Vertical lock works the same way on the z offset, choosing forward or back.
					if (direction.z > 0f) {
						force = Vector3.forward;
					} else {
						force = Vector3.back;
					}
					break;
				case AxisLock.Free:
					force = direction;
					moveVector = direction * Random.Range(MinForce, MaxForce);
					break;
			}
			moveVector = force * Random.Range(MinForce, MaxForce);
			hasMoved = true;
		}

		// hasMoved is never reset, so the same force is added every later frame wherever the
		// target goes.
		if (hasMoved) {
			gameObject.GetComponent<Rigidbody>().AddForce(moveVector);
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireSphere(transform.position, visionRange);
	}

	#region Implementation of IEnemyMovement

    public float MinForce
    {
        get { return _minForce; }
        set { _minForce = value; }
    }

    public float MaxForce
    {
        get { return _maxForce; }
        set { _maxForce = value; }
    }

	#endregion
}
