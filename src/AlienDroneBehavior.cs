using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A flocking drone that also steers toward its queen and a target. Within twice the queen
/// separation it turns friendly and hunts enemies the queen has found.
/// </summary>
public class AlienDroneBehavior : SmartDroneBehavior {
	// All drones contain a reference to the queen
	public GameObject queen;
	public GameObject target;
	private GameObject _baseTarget;
	public string targetTag;
	public string friendlyTag;
	public Color activeColor;
	public Color normalColor;
	public bool isFriendly;

	// Weighted values for Awareness of Queen
	public float queenCohesionWeight = 1f;
	public float queenRadius = 100f;
	public float queenSeparation = 10f;
	public float queenSeparationWeight = 10f;

	// Weighted values for Awareness of Target
	public float targetSeparation = 10f;
	public float targetSeparationWeight = 10f;
	public float targetCohesionWeight = 2f;
	public float targetRadius = 100f;

	// Private calculation values
	private StrobingColor colorRef;
	private VampireBehavior _vampRef;
	private Vector3 _queenSeparation;
	private Vector3 _queenCohesion;
	private Vector3 _targetSeparation;
	private Vector3 _targetCohesion;

	protected override void Start()
	{
		base.Start();
		colorRef = gameObject.GetComponent<StrobingColor>();
		normalColor = colorRef.attackColor;
		_vampRef = GetComponent<VampireBehavior>();
		if (string.IsNullOrEmpty(targetTag))
		{
			target = GameController.Instance.playerReference;
		}
		// The starting target is kept so the drone can return to it after leaving the queen.
		_baseTarget = target;
	}

	protected override void Update()
	{
		base.Update();
		if (queen != null) {
			// On coming within twice queenSeparation (20 units by default) the target is cleared. The
			// block below then picks a random enemy from the queen, kept until it is gone.
			if (Vector3.Distance(transform.position, queen.transform.position) < queenSeparation * 2) {
				colorRef.attackColor = activeColor;
				if (!isFriendly) {
					target = null;
				}
				isFriendly = true;
			} else {
				colorRef.attackColor = normalColor;
				isFriendly = false;
				target = _baseTarget;
			}

			if (isFriendly && target == null) {
				// If friendly, get target from queen
				AlienQueenBehavior queenRef = queen.GetComponent<AlienQueenBehavior>();
				if (queenRef != null && queenRef.enemies.Count > 0) {
					int targetIndex = Random.Range(0, queenRef.enemies.Count);
					target = queenRef.enemies[targetIndex];
				}
			}
		} else {
			// With no queen, the base target is restored only while the colour still shows the
			// friendly state.
			if (colorRef.attackColor != normalColor) {
				colorRef.attackColor = normalColor;
				target = _baseTarget;
			}
		}
		// The vampire behaviour follows whatever target this drone ended the frame with, including
		// null.
		_vampRef.target = target;
	}

	public override void Flock()
	{
		Vector3 velocity = Vector3.zero;
		velocity += _separation * separationWeight;
		velocity += _alignment * alignmentWeight;
		velocity += _cohesion * cohesionWeight;
		velocity += _bounds * boundsWeight;
		velocity *= speed;
		// Flocking steering is added to the current velocity, flattened to the horizontal plane
		// and capped at maxSpeed. The queen and target terms come after the cap, so they can
		// exceed maxSpeed and add vertical speed.
		velocity = rigidbody.velocity + velocity;
		velocity.y = 0;
		rigidbody.velocity = Limit(velocity, maxSpeed);
		rigidbody.velocity += _queenSeparation * queenSeparationWeight;
		rigidbody.velocity += _queenCohesion * queenCohesionWeight;
		rigidbody.velocity += _targetSeparation * targetSeparationWeight;
		rigidbody.velocity += _targetCohesion * targetCohesionWeight;
	}

	protected override void CalculateVelocities()
	{
		base.CalculateVelocities();
		_queenCohesion = QueenCohesion();
		_queenSeparation = QueenSeparate();
		_targetCohesion = TargetCohesion();
		_targetSeparation = TargetSeparate();
	}

	/// <summary>
	/// Gets a velocity represented by a vector that descibes how this object 
	/// wants to flock towards the drone queen
	/// </summary>
	/// <returns>Flocking velocity to this object's queen</returns>
	protected virtual Vector3 QueenCohesion()
	{
		Vector3 velocity = Vector3.zero;
		if (queen != null)
		{
			Vector3 diff = queen.transform.position - transform.position;
			if (diff.magnitude < queenRadius)
			{
				velocity = diff.normalized;
			}
		}
		return velocity;
	}

	/// <summary>
	/// Gets a velocity represented by a vector that descibes how this object 
	/// wants to flock away from the drone queen.
	/// </summary>
	/// <returns>Flocking velocity away from this object's drone queen target</returns>
	protected virtual Vector3 QueenSeparate()
	{
		Vector3 velocity = Vector3.zero;
		if (queen != null)
		{
			Vector3 diff = transform.position - queen.transform.position;
			if (diff.magnitude < queenSeparation)
			{
				velocity = diff.normalized;
				// Dividing the unit vector by distance makes the push grow as the drone gets
				// closer. For example, it is 1/2 at 2 units and 1/5 at 5 units.
				velocity /= diff.magnitude;
			}
		}
		return velocity;
	}

	/// <summary>
	/// Gets a velocity represented by a vector that descibes how this object 
	/// wants to flock towards its current target (usually player or a host).
	/// </summary>
	/// <returns>Flocking velocity to this object's target</returns>
	protected virtual Vector3 TargetCohesion()
	{
		Vector3 velocity = Vector3.zero;
		if (target != null)
		{
			Vector3 diff = target.transform.position - transform.position;
			if (diff.magnitude < targetRadius)
			{
				velocity = diff.normalized;
			}
		}
		return velocity;
	}

	/// <summary>
	/// Gets a velocity represented by a vector that descibes how this object 
	/// wants to flock away from the target.
	/// </summary>
	/// <returns>Flocking velocity away from this object's target</returns>
	protected virtual Vector3 TargetSeparate()
	{
		Vector3 velocity = Vector3.zero;
		if (target != null)
		{
			Vector3 diff = transform.position - target.transform.position;
			if (diff.magnitude < targetSeparation)
			{
				velocity = diff.normalized;
				velocity /= diff.magnitude;
			}
		}
		return velocity;
	}

	protected override void OnDrawGizmosSelected()
	{
		base.OnDrawGizmosSelected();
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireSphere(transform.position, targetRadius);
	}

	public void OnDestroy()
	{
		if (queen != null) {
			AlienQueenBehavior queenRef = queen.GetComponent<AlienQueenBehavior>();
			if (queenRef != null) {
				// A destroyed drone gives the queen one respawn credit and leaves the shared drone
				// list. Drones without a queen do neither.
				queenRef.respawnCount++;
				swarm.drones.Remove(gameObject);
			}
		}
	}
}
