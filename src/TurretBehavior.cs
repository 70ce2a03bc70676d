/*
 * Turret controller that chooses targets and passes them to a ShootingBehavior. When no
 * ShootingBehavior exists among its children, it adds one to a named child and copies its own
 * aiming settings into it. Update searches again when the target is gone, is outside visionRadius,
 * or the shooter's timeLastShot passes 20.
 */
using UnityEngine;

public class TurretBehavior : MonoBehaviour
{
	public GameObject target;
	public float visionRadius = 100f;
	public float rotateSpeed = 1f;
	public float maxAngleDiff = 10f;
	public float aperture = 90f;
	public bool carefulShooting = true;
	/// <summary>
	/// Only colliders whose GameObject carries this tag can be chosen by FindNewTarget.
	/// </summary>
	public string targetTag;
	/// <summary>
	/// Passed to transform.Find, which matches a direct child name or a slash-separated path.
	/// </summary>
	public string geometryName; //assigned through unity inspector
	
	public float visionWidth;
	
	public float verticalAperture;
	
	public float initialAngle;
	
	public Vector3 initialForward;
	
	protected ShootingBehavior _shooter;
	protected Transform _geometry;
	
	public void Awake()
	{
		_shooter = this.gameObject.GetComponentInChildren<ShootingBehavior>();
		
		if (_shooter == null)
		{
			_geometry = this.gameObject.transform.Find(geometryName);
			
		
			// Values are copied once, so later edits here reach the shooter only for target, which
			// Update forwards.
			_shooter = _geometry.gameObject.AddComponent<ShootingBehavior>();
			_shooter.range = visionRadius;
			_shooter.rotateSpeed = rotateSpeed;
			_shooter.maxAngleDiff = maxAngleDiff;
			_shooter.aperture = aperture;
			_shooter.verticalAperture = this.verticalAperture;
			_shooter.initialAngle = this.initialAngle;
			_shooter.initialForward = this.initialForward;
			_shooter.visionWidth = this.visionWidth;
			_shooter.carefulShooting = carefulShooting;
			_shooter.target = target;
		}
	}
	
	// Use this for initialization
	public virtual void Start ()
	{
		_shooter = this.gameObject.GetComponentInChildren<ShootingBehavior>();
		
		if (_shooter == null)
		{
			_geometry = this.gameObject.transform.Find(geometryName);
			
		
			_shooter = _geometry.gameObject.AddComponent<ShootingBehavior>();
			_shooter.range = visionRadius;
			_shooter.rotateSpeed = rotateSpeed;
			_shooter.maxAngleDiff = maxAngleDiff;
			_shooter.aperture = aperture;
			_shooter.verticalAperture = this.verticalAperture;
			_shooter.initialAngle = this.initialAngle;
			_shooter.initialForward = this.initialForward;
			_shooter.visionWidth = this.visionWidth;
		}
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		// Any one of three conditions triggers a new search. An idle shooter forces one even while
		// the target is still in range.
		if (target == null || Vector3.Distance(transform.position, target.transform.position) > visionRadius || _shooter.timeLastShot > 20f)
		{
			target = FindNewTarget();
			
			if (_shooter != null)
			{
				_shooter.target = target;
			}
		}
	}
	
	//Targets the first found game object that matches the target tag and is visible
	public virtual GameObject FindNewTarget()
	{
		// Returns the first tagged collider in the sphere that a ray from the turret reaches
		// first, so anything in between blocks it. Results follow OverlapSphere's order, not
		// nearest first.
		Collider [] cols = Physics.OverlapSphere(transform.position, visionRadius); //all colliders within vision
		
		foreach (Collider col in cols)
		{
			RaycastHit hit;
			if (col.gameObject.tag == targetTag
				&& Physics.Raycast(transform.position, col.transform.position - transform.position, out hit, visionRadius)
				&& hit.transform.gameObject == col.gameObject)
			{
				return col.gameObject;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Turns off both the shooter and this component until Enable is called.
	/// </summary>
	public void Disable()
	{
		_shooter.enabled = false;
		this.enabled = false;
	}
	public void Enable()
	{
		_shooter.enabled = true;
		this.enabled = true;
	}
}
