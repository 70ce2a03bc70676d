/*
 * On activation, removes the behaviour named by behavior from each connected object. Deactivation
 * only logs, so a removal is never undone.
 */
using UnityEngine;
using System.Collections.Generic;

public class BehaviorDeleter : MonoBehaviour, IActivatable {
	public string behavior;
	public List<GameObject> connectedObjects = new List<GameObject>();
	
	public void Activate()
	{
		foreach (GameObject target in connectedObjects)
		{
			// The lookup is by type name, and a target lacking it yields null and is skipped.
			MonoBehaviour m = target.GetComponent(behavior) as MonoBehaviour;
			if (m != null)
				Destroy(m);
		}
	}
	
	public void Deactivate()
	{
		Debug.Log("Deactivating BehaviorToggle does nothing");
	}
	
	public void OnDrawGizmos()
	{
		// toggler component
		Gizmos.color = Color.magenta;
		Gizmos.DrawCube(transform.position, new Vector3(5,5,5));
		// targets
		Gizmos.color = Color.magenta;
		foreach (GameObject target in connectedObjects)
		{
			if (target != null)
				Gizmos.DrawLine(transform.position, target.transform.position);
		}
	}
}
