/*
 * Passes an activation on only after minActivations calls have arrived. Once it is active, further
 * activations are ignored. A deactivation clears the count and forwards the deactivation, but only
 * if the bank was active.
 */
using UnityEngine;
using Velrano;

public class SignalBankGibb : MonoBehaviour, IActivatable {
	public GameObject connectedObject;
	public int activationCount;
	public bool isActive;
	public int minActivations = 1;

	public void Activate()
	{
		if (!isActive)
		{
			activationCount++;
            // With minActivations 3, the first two calls only raise the count to 1 and 2. The
            // third sets isActive and activates the connected object.
            if (activationCount >= minActivations)
            {
    			isActive = true;
    		    IActivatable m = Helper.GetInterfaceFromBehaviors<IActivatable>(connectedObject);
    		    if (m != null)
    		        m.Activate();
            }
		}
	}
	
	public void Deactivate()
	{
		if (isActive)
		{
			activationCount = 0;
			isActive = false;
		    IActivatable m = Helper.GetInterfaceFromBehaviors<IActivatable>(connectedObject);
		    if (m != null)
		        m.Deactivate();
		}
	}
	
	public void OnDrawGizmos()
	{
		// toggler component
		Gizmos.color = Color.magenta;
		Gizmos.DrawCube(transform.position, new Vector3(10,10,10));
		// targets
		if (connectedObject != null)
		{
			Gizmos.color = Color.white;
			Gizmos.DrawLine(transform.position, connectedObject.transform.position);
	
		}
	}
}
