/*
 * Relays signals with their sense flipped: Activate deactivates the connected object's
 * IActivatable behaviour, and Deactivate activates it. Nothing happens when no object is connected
 * or it has no such behaviour.
 */
using UnityEngine;
using Velrano;

public class SignalInverterGibb : MonoBehaviour, IActivatable {
	public GameObject connectedObject;
	
	public void Activate()
	{
		if (connectedObject != null)
		{
		    IActivatable m = Helper.GetInterfaceFromBehaviors<IActivatable>(connectedObject);
		    if (m != null)
		        m.Deactivate();
		}
	}
	
	public void Deactivate()
	{
		if (connectedObject != null)
		{
		    IActivatable m = Helper.GetInterfaceFromBehaviors<IActivatable>(connectedObject);
		    if (m != null)
		        m.Activate();
		}
	}
	
	public void OnDrawGizmos()
	{
		// toggler component
		Gizmos.color = Color.cyan;
		Gizmos.DrawCube(transform.position, new Vector3(5,5,5));
		// targets
		if (connectedObject != null)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(transform.position, connectedObject.transform.position);
		}
	}
}
