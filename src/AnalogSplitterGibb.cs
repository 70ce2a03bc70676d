/*
 * Fans one analog value out to several objects. AnalogSignal hands the same float, unchanged, to
 * the IAnalog behaviour on each connected object, and the gizmo draws white lines to the targets.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrano;

public class AnalogSplitterGibb : MonoBehaviour, IAnalog {
	public List<GameObject> connectedObjects = new List<GameObject>();
	
	public void AnalogSignal(float f)
	{
		foreach (GameObject item in connectedObjects)
		{
			IAnalog ia = Helper.GetInterfaceFromBehaviors<IAnalog>(item);
			// Objects without an IAnalog behaviour are skipped.
			if (ia != null)
				ia.AnalogSignal(f);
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
