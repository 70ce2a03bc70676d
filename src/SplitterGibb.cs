/*
 * Fans one activation out to every connected object, and a deactivation likewise. Activation runs
 * in a coroutine that waits a random 0.016 to 0.032 seconds after each object it activates, so
 * targets fire in list order with short gaps. Deactivation reaches all of them in the same frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Velrano;

public class SplitterGibb : MonoBehaviour, IActivatable {
	public List<GameObject> connectedObjects = new List<GameObject>();
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void Activate()
	{
		if (connectedObjects.Count > 0)
		{
			// Each call starts a separate run, so activating again before a run finishes sends a
			// second round of activations to the targets.
			StartCoroutine("DelayedActivate");
		}
	}
	
	IEnumerator DelayedActivate()
	{
		foreach (GameObject obj in connectedObjects)
		{
			IActivatable ia = Helper.GetInterfaceFromBehaviors<IActivatable>(obj);
			if (ia != null)
			{
			    ia.Activate();
                // The wait follows only objects that had an IActivatable behaviour, so skipped
                // entries add no delay.
                yield return new WaitForSeconds(Random.Range(.016f, .032f));
			}
		}
		
		yield break;
	}
	
	public void Deactivate()
	{
		if (connectedObjects.Count > 0)
		{
			foreach (GameObject obj in connectedObjects)
			{
				IActivatable ia = Helper.GetInterfaceFromBehaviors<IActivatable>(obj);
				if (ia != null)
				    ia.Deactivate();
			}
		}
	}
	
	public void OnDrawGizmos()
	{
		// toggler component
		Gizmos.color = Color.green;
		Gizmos.DrawCube(transform.position, new Vector3(5,5,5));
		// targets
		Gizmos.color = Color.white;
		foreach (GameObject target in connectedObjects)
		{
			if (target != null)
				Gizmos.DrawLine(transform.position, target.transform.position);
		}
	}
}
