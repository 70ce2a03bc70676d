/*
 * Forwards Activate and Deactivate to chosen behaviours on each target and its children, picked by
 * full type name. It calls the IActivatable methods of the matching behaviours instead of enabling
 * or disabling them. Matches that do not implement IActivatable are skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrano;

public class SpecificActivationGibb : MonoBehaviour, IActivatable {
	public List<string> behaviors = new List<string>();
	public List<GameObject> targets = new List<GameObject>();
	
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
	
	public void Activate()
	{
		foreach (GameObject target in targets)
		{
			// find all scripts of each target
			MonoBehaviour[] allBehaviors = target.GetComponentsInChildren<MonoBehaviour>();
			
			foreach (MonoBehaviour m in allBehaviors)
			{
				Debug.Log(m.GetType().ToString());
				// Names compare as GetType().ToString() gives them, namespace included. One name
				// can match several behaviours across a target's children, and each of them is
				// called.
				if (behaviors.Contains(m.GetType().ToString()))
				{
					IActivatable ia = m as IActivatable;
					if (ia != null)
						ia.Activate();
				}
			}
		}
	}
	
	public void Deactivate()
	{
		foreach (GameObject target in targets)
		{
			// find all scripts of each target
			MonoBehaviour[] allBehaviors = target.GetComponentsInChildren<MonoBehaviour>();
			
			foreach (MonoBehaviour m in allBehaviors)
			{
				if (behaviors.Contains(m.GetType().ToString()))
				{
					IActivatable ia = m as IActivatable;
					if (ia != null)
						ia.Deactivate();
				}
			}
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawCube(transform.position, new Vector3(5, 5, 5));
	}
}
