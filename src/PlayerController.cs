using UnityEngine;

/// <summary>
/// The player's tug: thrusts along the dpad direction, holds to its vertical plane, turns toward
/// where it is going, fires, and owns the pod train.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public delegate void FireHandler(object context);
	
	/// <summary>
	/// Raised on every frame the tug fires; wingmen fire with it.
	/// </summary>
	public event FireHandler OnFire;
	
	/// <summary>
	/// Thrust per unit of dpad direction; the speed upgrades raise it.
	/// </summary>
	public float forceMultiplier = 40.0f;
	
	/// <summary>
	/// The vertical plane the tug keeps to: 1 top, 0 middle, -1 bottom (see RampGibb.Plane), each
	/// GameController.yUnit apart.
	/// </summary>
	public int currentY = 0;
	
	/// <summary>
	/// How quickly the tug closes the height gap to its plane, per second.
	/// </summary>
	public float planeStiffness = 2.0f;
	
	public float turnSpeed = 5.0f;
	
	public TrainBehavior trainRef;
	
	/// <summary>
	/// The middle of the tug and its train, which the camera follows.
	/// </summary>
	public Vector3 cameraTarget;
	
	InputController input;
	
	void Start()
	{
		input = InputController.Instance;
		trainRef = GetComponentInChildren<TrainBehavior>();
		cameraTarget = transform.position;
	}
	
	void FixedUpdate()
	{
		Vector3 direction = input.DpadVectors[input.DpadState];
		rigidbody.AddForce(direction * forceMultiplier, ForceMode.Acceleration);
		
		Vector3 velocity = rigidbody.velocity;
		velocity.y = (currentY * GameController.Instance.yUnit - transform.position.y) * planeStiffness;
		rigidbody.velocity = velocity;
		
		Vector3 heading = new Vector3(velocity.x, 0, velocity.z);
		if (heading.magnitude > 0.5f)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(heading), Time.deltaTime * turnSpeed);
		}
	}
	
	void Update()
	{
		Vector3 sum = transform.position;
		int count = 1;
		if (trainRef != null)
		{
			foreach (GameObject pod in trainRef.pods)
			{
				if (pod != null && pod != trainRef.gameObject)
				{
					sum += pod.transform.position;
					count++;
				}
			}
		}
		cameraTarget = sum / count;
		
		if (input.FireState)
		{
			Fire();
		}
	}
	
	/// <summary>
	/// Fires the tug's own guns and the crewed pods of its train, and tells the listeners.
	/// </summary>
	void Fire()
	{
		foreach (BaseGun gun in GetComponentsInChildren<BaseGun>())
		{
			gun.Fire();
		}
		if (trainRef != null)
		{
			trainRef.Fire();
		}
		if (OnFire != null)
		{
			OnFire(this);
		}
	}
}
