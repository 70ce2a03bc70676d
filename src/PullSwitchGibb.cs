using UnityEngine;
using Velrano;

public class PullSwitchGibb : MonoBehaviour, IActivatable {
	// the toggle state
	public bool isActive;
	public bool isLocked;
	public bool isEnabled = true; // can be re-enabled through wiring
	public enum Orientation
	{
		Vertical_NorthSouth,
		Vertical_SouthNorth,
		Horizontal_WestEast,
		Horizontal_EastWest
	}
	public Orientation orientation = Orientation.Vertical_SouthNorth;

	public Vector3 plungerStart;
	public Vector3 tuggerStart;
	private Vector3 marker;
	
	public GameObject connectedObject;
	
	public GameObject tugger; // the tugger connected to the switch, and will be the 'on' or 'off' button
	public GameObject plunger; // moves with the tugger, visual representation
	public bool singleUse; // whole device is single-use
	
	public float activationDistance = 1f; // approximately how far the pull must be to activate the switch
	public float deactivationDistance = 1f; // approximately how close the tugger must be to the resting position to deactivate the switch
	
	GameObject _ring;
	
	// Use this for initialization
	void Start () {
		// Rest positions are taken from the scene at Start and every pull distance is measured
		// from them.
		plungerStart = plunger.transform.position;
		tuggerStart = tugger.transform.position;
		
		// Constrains
		if (orientation == Orientation.Vertical_NorthSouth || orientation == Orientation.Vertical_SouthNorth)
			tugger.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
		else
			tugger.rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		
		// Need an activation ring, put it on the tugger
		_ring = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/PodRing_Prefab"));
		_ring.name = "InteractiveRing_" + this.gameObject.name;
		_ring.transform.parent = this.transform;
		
		Ring r = _ring.GetComponent<Ring>();
		r.target = tugger;
		r.isActive = true;
		r.tintColorA = new Color(0.09f, 0.02f, 1.0F);
		r.tintColorB = new Color(0.09f, 0.02f, 1.0F);
	}
	
	// Update is called once per frame
	void Update () {
		CheckIfActivated();
		// shift the plunger along with the tugger
		Vector3 shift = tugger.transform.position - tuggerStart;
		// A lerp factor of 1 snaps the plunger straight to the tugger's offset, ignoring any
		// vertical shift.
		plunger.transform.position = Vector3.Lerp(plunger.transform.position, 
		                                          plungerStart + new Vector3(shift.x, 0, shift.z), 
		                                          1f);
	}
	
	private void CheckIfActivated()
	{
		// Distances in between activationDistance and deactivationDistance leave the state
		// unchanged, which gives hysteresis when the deactivation distance is the smaller one.
		float distance = Vector3.Distance(plunger.transform.position, plungerStart);
		Vector3 tuggerVelocity = tugger.rigidbody.velocity.normalized;
		Vector3 shift = (tugger.transform.position - tuggerStart).normalized;
		
		if (!isLocked)
		{
			// turn on
			if (distance >= activationDistance)
			{
				// A disabled switch still moves and clamps but sends no signal.
				if (isEnabled)
					TurnOn();
				
				// Only while the tugger keeps moving outward along its pull direction is it
				// clamped at activationDistance and stopped.
				if ((orientation == Orientation.Vertical_NorthSouth && tuggerVelocity.z < 0) ||
					(orientation == Orientation.Vertical_SouthNorth && tuggerVelocity.z > 0) ||
					(orientation == Orientation.Horizontal_WestEast && tuggerVelocity.x > 0) ||
					(orientation == Orientation.Horizontal_EastWest && tuggerVelocity.x < 0))
				{
					tugger.transform.position = tuggerStart + shift * activationDistance;
					plunger.transform.position = plungerStart + shift * activationDistance;
					if (!tugger.rigidbody.isKinematic)
						tugger.rigidbody.velocity = Vector3.zero;
				}
			}
			// turn off
			else if (distance < deactivationDistance)
			{
				if (isEnabled)
					TurnOff();
				// Only while moving back toward rest is the tugger snapped home and stopped.
				if ((orientation == Orientation.Vertical_NorthSouth && tuggerVelocity.z > 0) ||
					(orientation == Orientation.Vertical_SouthNorth && tuggerVelocity.z < 0) ||
					(orientation == Orientation.Horizontal_WestEast && tuggerVelocity.x < 0) ||
					(orientation == Orientation.Horizontal_EastWest && tuggerVelocity.x > 0))
				{
					tugger.transform.position = tuggerStart;
					plunger.transform.position = plungerStart;
					if (!tugger.rigidbody.isKinematic)
						tugger.rigidbody.velocity = Vector3.zero;
				}
			}
		}
	}
	
	void TurnOn()
	{
		// Guarded by isActive so holding the pull does not resend Activate every frame.
		if (!isActive)
		{
			isActive = true;
			Debug.Log("pull switch activated");
			
		    IActivatable connected = Helper.GetInterfaceFromBehaviors<IActivatable>(connectedObject);
		    if (connected != null)
		        connected.Activate();
			
			// A single-use switch locks once on; CheckIfActivated then skips everything, so
			// TurnOff is never reached afterwards.
			if (singleUse)
			{
				isLocked = true;
				tugger.rigidbody.isKinematic = true;
			}
			
			// take the tugger back
			GameController.Instance.playerReference.GetComponentInChildren<TrainBehavior>().RemoveFromTrain(tugger);
			_ring.GetComponent<Ring>().isActive = false;
		}
	}
	
	void TurnOff()
	{
		if (isActive)
		{
			isActive = false;
			Debug.Log("pull switch deactivated");
			
		    IActivatable connected = Helper.GetInterfaceFromBehaviors<IActivatable>(connectedObject);
		    if (connected != null)
		        connected.Deactivate();
			
			// lock it up if single use
			if (singleUse)
			{
				isLocked = true;
				isEnabled = false;
				tugger.rigidbody.isKinematic = true;
			}
			
			// take the tugger back
			GameController.Instance.playerReference.GetComponentInChildren<TrainBehavior>().RemoveFromTrain(tugger);
			_ring.GetComponent<Ring>().isActive = true;
		}
	}

	/// <summary>
	/// Wired signals only enable or disable the switch; they never flip its state.
	/// </summary>
	public void Activate()
	{
		Debug.Log("enabled");
		isEnabled = true;
	}
	
	public void Deactivate()
	{
		Debug.Log("disabled");
		isEnabled = false;
	}

	
	void OnDrawGizmos()
	{
		if (connectedObject != null)
		{
			Gizmos.color = Color.white;
			Gizmos.DrawLine(gameObject.transform.position, connectedObject.transform.position);
		}
	}
	
	void OnDrawGizmosSelected()
	{
	}
}
